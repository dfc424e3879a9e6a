/*
 * Walks the command line position by position and acts on each command key it finds.
 * RunConversions turns sprite, font and wav files into engine assets, reading each command's
 * operands from the positions right after the key. ApplySettings sets the asset root and the
 * profiler context names in the same way. Both methods catch any exception, log its message and
 * return false, so work done for earlier keys is kept while later keys are not reached. On success
 * they log a completion line and return true.
 */
using System;

using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Media;

using System.Xml.XPath;

// ProfileClass [Name]

// ProfileBlock [Name]

// SpriteConvert [sprite file name] [output file name]

// FontConvert [Font File] [Output File] [Height]

// WavConvert [Wav File] [Output File]

class CommandProcessor
{
    /// <summary>
    /// Runs the sprite, font and wav conversions given on the command line.
    /// </summary>
    public bool RunConversions(ArgumentReader args, ConverterRegistry registry)
    {
        try
        {
            // Every index is tested, including those holding operands, and the three key tests are
            // separate ifs, so each argument is checked against all of them.
            for (uint i = 0; i < args.ArgumentCount; i++)
            {
                //---- Sprites ----

                if (args.IsSpriteConvertArgument(i))
                {
                    // Operands are positional: for '-SpriteConvert in.png out.dat' at i=0, the
                    // input is args[1] and the output args[2]. A missing operand throws and ends
                    // the loop through the catch below.
                    string file_name = args.GetRequiredArgument(ArgumentReader.SpriteConvertKey, StringTable.Get(6665), i + 1);
                    string output_file = args.GetRequiredArgument(ArgumentReader.SpriteConvertKey, StringTable.Get(6781), i + 2);

                    SpriteConverter converter = new SpriteConverter();

                    // CropOption is a flag read from the whole command line, so it applies to
                    // every sprite conversion in the run.
                    converter.Convert(file_name, output_file, args.CropOption);

                }

                //---- Fonts ----

                if (args.IsFontConvertArgument(i))
                {
                    string file_name = args.GetRequiredArgument(ArgumentReader.FontConvertKey, StringTable.Get(6665), i + 1);
                    string output_file = args.GetRequiredArgument(ArgumentReader.FontConvertKey, StringTable.Get(6781), i + 2);
                    // Height must parse as an unsigned integer; for example, '-FontConvert f.ttf
                    // f.out 24' gives 24.
                    uint height = args.GetRequiredUIntArgument(ArgumentReader.FontConvertKey, StringTable.Get(18208), i + 3);

                    FontConverter converter = new FontConverter();
                    // The glyph filter is looked up with the output file name as its key. When
                    // nothing is registered under that name, FindConverter returns null and glyphs
                    // are rendered without a filter.
                    converter.ConvertFont(file_name, output_file, height, registry.FindConverter(output_file));
                }

                //---- Sound Fx ----

                if (args.IsWavConvertArgument(i))
                {
                    string file_name = args.GetRequiredArgument(ArgumentReader.WavConvertKey, StringTable.Get(6665), i + 1);
                    string output_file = args.GetRequiredArgument(ArgumentReader.WavConvertKey, StringTable.Get(6781), i + 2);

                    SoundBuffer sound;

                    // The input stream is closed before the mask is applied and the output is
                    // created, so the source file is already released when writing starts.
                    using (Stream stream = new FileStream(file_name, FileMode.Open, FileAccess.Read))
                    {
                        sound = WavReader.LoadWav(stream);
                    }

                    sound.ApplyXorMask();

                    using (Stream output_stream = Application.ResourceProvider.CreateStream(output_file, StringTable.Get(6766)))
                    {
                        WavWriter.WriteClip(output_stream, sound);
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            // Any exception ends up here, including one from a missing or unparsable operand.
            LogWriter.Instance.WriteError(@"Failed at following programming error:");
            LogWriter.Instance.WriteError(e.Message);
            LogWriter.Instance.NewLine();
            return false;
        }

        LogWriter.Instance.WriteError(@"Done without problems...");
        return true;

    }

    /// <summary>
    /// Applies the asset path and the profile names given on the command line.
    /// </summary>
    public bool ApplySettings(ArgumentReader args)
    {
        try
        {
            for (uint i = 0; i < args.ArgumentCount; i++)
            {
                if (args.IsAssetPathArgument(i))
                {
                    // A later '-AssetPath' overrides an earlier one because each match calls
                    // SetRoot again; the same holds for the two profile names below.
                    string path = args.GetRequiredArgument(ArgumentReader.AssetPathKey, StringTable.Get(6815), i + 1);
                    AssetLocator.Instance.SetRoot(path);
                }

                if (args.IsProfileClassArgument(i))
                {
                    Profiler.Instance.ContextName = args.GetRequiredArgument(ArgumentReader.ProfileClassKey, StringTable.Get(6786), i + 1);
                }

                if (args.IsProfileBlockArgument(i))
                {
                    Profiler.Instance.ContextDetail = args.GetRequiredArgument(ArgumentReader.ProfileBlockKey, StringTable.Get(6896), i + 1);
                }
            }
        }
        catch (System.Exception e)
        {
            LogWriter.Instance.WriteError(@"Failed at following programming error:");
            LogWriter.Instance.WriteError(e.Message);
            LogWriter.Instance.NewLine();
            return false;
        }

        LogWriter.Instance.WriteError(@"Done without problems...");
        return true;
    }
}
