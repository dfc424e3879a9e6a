using System;
using System.IO;

/// <summary>
/// Converts a sprite image (a Paint Shop Pro or a Targa file) to a sprite sheet file.
/// </summary>
internal class SpriteConverter
{
    /// <summary>
    /// Reads the image, crops it to its opaque part when asked, and writes it as a one frame sheet
    /// into the sprite asset folder.
    /// </summary>
    public void Convert(string file_name, string output_file, bool crop)
    {
        PixelBuffer image;
        using (Stream stream = new FileStream(file_name, FileMode.Open, FileAccess.Read))
        {
            // The input stream is closed before cropping and writing, so the source file is not
            // held open during output.
            if (string.Equals(Path.GetExtension(file_name), ".tga", StringComparison.OrdinalIgnoreCase))
            {
                image = new PspThumbnailReader(stream).ReadImage();
            }
            else
            {
                image = new PspImageReader(stream).ReadImage();
            }
        }

        if (crop)
        {
            // Cropping comes before the writer is created, since the header takes the padded size
            // of the final image.
            image = image.Crop();
        }

        using (Stream output_stream = Application.ResourceProvider.CreateStream(output_file, SpriteSheetReader.AssetPath))
        {
            // One frame, no frame offsets and no font section.
            SpriteSheetWriter writer = new SpriteSheetWriter(output_stream, 1u, false, image.PaddedWidth, image.PaddedHeight);
            writer.WriteFrame(image);
        }
    }
}
