/*
 * Checks OpenAL playback without a sound device: one voice playing a loaded sound until its length
 * has passed, two music slots crossfading as UpdateMusic is called each frame, music position held
 * across PauseAll and ResumeAll, and a music volume written to the profile settings. The
 * constructor points asset lookup at the assets folder beside the test assembly and gives the
 * application a new scratch settings folder. It then writes a layout and a profile pipeline into
 * private fields of the SessionRunner singleton, so each test starts from those values. The timing
 * checks use Thread.Sleep against real playback.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

// OpenAL Soft plays without a device with ALSOFT_DRIVERS=null
public class SoundTests
{
    // the assets beside the program, and the settings store as the program has it after start (in a scratch folder)
    public SoundTests()
    {
        // CodeBase is a file URI, so it goes through Uri.LocalPath to become a plain path before
        // its directory is taken.
        AssetLocator.Instance.SetRoot(Path.Combine(Path.GetDirectoryName(new Uri(typeof(SoundTests).Assembly.CodeBase).LocalPath), "assets"));
        // xUnit builds a new instance of the class for each test, so each test gets its own
        // GUID-named settings folder ("N" gives 32 hex digits with no hyphens).
        Application.FileSystem = new UserFolder(Path.Combine(Path.GetTempPath(), "RetroRatRaceSound-" + Guid.NewGuid().ToString("N")));
        SetRunner("layout", new DefaultLayout());
        SetRunner("profiles", new Pipeline(Application.FileSystem));
    }

    private static void SetRunner(string field, object value)
    {
        // GetField returns null for a misspelt field name, and the SetValue call then throws a
        // NullReferenceException.
        typeof(SessionRunner).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SessionRunner.Instance, value);
    }

    [Fact]
    public void AWavPlayedOnAChannelPlaysThenStops()
    {
        using (OpenALVoiceMixer mixer = new OpenALVoiceMixer(true))
        using (OpenALSound sound = new OpenALSound())
        using (OpenALVoice channel = new OpenALVoice())
        {
            sound.Load(StringTable.Get(18641));
            Assert.True(sound.IsLoaded);

            channel.Play(sound, 100f, 1f, false);
            Assert.True(channel.IsPlaying);

            // Waits the sound's length, converted from seconds to milliseconds, plus a 500 ms
            // margin. For example, a 1.2 s sound gives (int)1200 + 500 = 1700 ms before the voice
            // must report that it has stopped.
            Thread.Sleep((int)(sound.Length * 1000f) + 500);
            Assert.False(channel.IsPlaying);
        }
    }

    [Fact]
    public void MusicCrossfadesFromOneTrackToTheNext()
    {
        using (OpenALVoiceMixer mixer = new OpenALVoiceMixer(true))
        {
            mixer.LoadMusic(0, StringTable.Get(18626));
            mixer.LoadMusic(1, StringTable.Get(18739));
            // Reads the configured volume before any music plays, so the fade targets below are
            // checked against it.
            float full = mixer.MusicVolume;

            // The fade time here is 0, so a single UpdateMusic is enough for slot 0 to reach full
            // volume.
            mixer.PlayMusic(0, 100f, 0f, false);
            mixer.UpdateMusic();
            Assert.True(mixer.IsMusicPlaying(0));
            Assert.Equal(full, mixer.PrimaryMusicVolume);

            // half a second at 60 frames a second: half way after 15 frames, done after 30
            mixer.PlayMusic(1, 100f, 0.5f, false);
            Assert.True(mixer.IsMusicPlaying(1));
            for (int frame = 0; frame < 15; frame++)
            {
                mixer.UpdateMusic();
            }
            // Allows for rounding around the half-way point, where each slot should sit near half
            // of the full volume.
            Assert.InRange(mixer.PrimaryMusicVolume, full * 0.4f, full * 0.6f);
            Assert.InRange(mixer.SecondaryMusicVolume, full * 0.4f, full * 0.6f);

            // 15 + 20 = 35 updates is more than the 30 that a half-second fade needs at 60 frames
            // a second, so the fade must be complete: the old slot is silent and the new one is at
            // full volume.
            for (int frame = 0; frame < 20; frame++)
            {
                mixer.UpdateMusic();
            }
            Assert.Equal(0f, mixer.PrimaryMusicVolume);
            Assert.Equal(full, mixer.SecondaryMusicVolume);
        }
    }

    [Fact]
    public void MusicPausedWithEverythingResumesWhereItWas()
    {
        using (OpenALVoiceMixer mixer = new OpenALVoiceMixer(true))
        {
            mixer.LoadMusic(0, StringTable.Get(18626));
            mixer.PlayMusic(0, 100f, 0f, false);
            Thread.Sleep(200);

            mixer.PauseAll();
            // Takes the position right after pausing. The 200 ms sleep and the update that follow
            // must neither advance it nor bring the volume back.
            float paused = mixer.MusicPosition;
            Thread.Sleep(200);
            mixer.UpdateMusic();
            Assert.Equal(0f, mixer.PrimaryMusicVolume);
            Assert.Equal(paused, mixer.MusicPosition);

            mixer.ResumeAll();
            mixer.UpdateMusic();
            Assert.Equal(mixer.MusicVolume, mixer.PrimaryMusicVolume);
            Thread.Sleep(100);
            // After resuming, 100 ms of playback must carry the position past the paused value.
            Assert.True(mixer.MusicPosition > paused);
        }
    }

    [Fact]
    public void AMusicVolumeSetIsReadBackFromTheSettings()
    {
        SessionRunner.Instance.Session.SaveProfile("Ann");
        using (OpenALVoiceMixer mixer = new OpenALVoiceMixer(false))
        {
            mixer.MusicVolume = 40f;
            Assert.Equal(40f, mixer.MusicVolume);
            // The volume is stored as the integer 40 and read back with a default of 0, so a write
            // that never happened would fail here instead of passing by chance.
            Assert.Equal(40, SessionRunner.Instance.ProfileSettings.GetInt(StringTable.Get(1538), 0));

            // reset: back to the default of the layout
            Assert.Equal(80f, mixer.ResetMusicVolume());
            Assert.Equal(80f, mixer.MusicVolume);
        }
    }
}
