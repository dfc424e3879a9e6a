using System;

internal interface IVoicePlayer<TSound> : IDisposable
    where TSound : ISoundData
{
    void __n2f485ecfcaf45d88f873a621(TSound sound, float volume, float pitch, bool loop);
    void __n63811db690319dd62c216dbb();

    float gqk
    {
        set;
    }

    float gql
    {
        set;
    }
}

internal interface ISoundData : IDisposable
{
    bool gqh
    {
        get;
    }

    void __nc59582f9267722e5fe04187e();
    void __nce9c58d0a1be345e8a4bddf1(string path);
}
