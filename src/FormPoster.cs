/*
 * Builds a URL-encoded form body by appending encoded name and value pairs to one string. Post
 * then sends that body as UTF-8 bytes to a URL and returns the response text. Fields must be added
 * before Post, and the string is never cleared.
 */
using System.IO;
using System.Text;
using System.Web;
using System.Net;
internal class FormPoster
{
    private string formData = "";
    public FormPoster()
    {
    }
    public void AddField(string name, string value)
    {
        // The separator is added only between pairs, so the first pair has none.
        if (!string.IsNullOrEmpty(formData))
            formData += StringTable.Get(9844);
        formData += HttpUtility.UrlEncode(name) + StringTable.Get(32021) + HttpUtility.UrlEncode(value);
    }
    public string Post(string url)
    {
        string result = "";

        byte[] reqBytes = Encoding.UTF8.GetBytes(formData);

        WebRequest request = null;

        request = WebRequest.Create(url);
        request.Method = StringTable.Get(9846);
        request.ContentType = StringTable.Get(9843);
        // Length is the UTF-8 byte count, so non-ASCII values still match the body sent.
        request.ContentLength = reqBytes.Length;

        Stream requestStream = null;
        try
        {
            requestStream = request.GetRequestStream();
            requestStream.Write(reqBytes, 0, reqBytes.Length);
        }
        finally
        {
            if (requestStream != null) requestStream.Close();
        }

        WebResponse response = null;
        string status;
        try
        {
            response = request.GetResponse();
            status = ((HttpWebResponse)response).StatusDescription;

            Stream responseStream = null;
            try
            {
                responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                result = reader.ReadToEnd();
            }
            finally
            {
                if (responseStream != null) responseStream.Dispose();
            }
        }
        finally
        {
            // The response is closed even when reading its stream throws.
            if (response != null) response.Close();
        }

        return result;
    }
}
