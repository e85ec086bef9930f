/*
 * Runs the audio, storage, settings and control pieces end to end from the command line. It reads
 * a raw PCM file whose sample rate, bit depth and channel count come from the next three
 * arguments, and turns it into a loudness list and a mono 16-bit list. It packs both lists into
 * one buffer and saves them as two files beside the input. It then round-trips a subtitle setting
 * through protobuf and DataHelper's text form, and describes the optional video argument. Last, it
 * opens a window whose seek bar reports each new value and shows that value in a tool tip above
 * the thumb until the mouse is released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MelroRio.Helper.Common.Controls;
using Weldania.Video.Subtitles;

/// <summary>
/// Plays the libraries' caller: Example.exe pcm-file sample-rate bits channels [video-file]
/// </summary>
static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        byte[] buff = File.ReadAllBytes(args[0]);
        int sampleRate = int.Parse(args[1]), bits = int.Parse(args[2]), channels = int.Parse(args[3]);
        var samples = new List<float>();
        var pcm = new List<short>();
        // The bit depth picks the decoder; any other depth prints a message and returns 1 before
        // anything is written.
        switch (bits)
        {
            case 8: new AudioSampleingU8().TakePcmAndSamples(buff, samples, pcm, sampleRate, bits, channels); break;
            case 16: new AudioSampleingInt16().TakePcmAndSamples(buff, samples, pcm, sampleRate, bits, channels); break;
            case 24: new AudioSampleingInt24().TakePcmAndSamples(buff, samples, pcm, sampleRate, bits, channels); break;
            case 32: new AudioSampleingInt32().TakePcmAndSamples(buff, samples, pcm, sampleRate, bits, channels); break;
            default: Console.WriteLine("bits must be 8, 16, 24 or 32"); return 1;
        }
        Console.WriteLine("loudness: " + string.Join(" ", samples.ConvertAll(v => v.ToString("0.000"))));
        Console.WriteLine("mono samples: " + pcm.Count);

        // [spectrum length][pcm length][spectrum][pcm], as SavePcmData reads it.
        var packed = new MemoryStream();
        using (var w = new BinaryWriter(packed))
        {
            // Both lengths are in bytes, four per float and two per short, so 10 loudness values
            // and 500 mono samples give 40 and 1000.
            w.Write(samples.Count * 4);
            w.Write(pcm.Count * 2);
            samples.ForEach(w.Write);
            pcm.ForEach(w.Write);
        }
        string id = DataHelper.CreateGuid(), dir = Path.GetDirectoryName(Path.GetFullPath(args[0]));
        string pcmPath = Path.Combine(dir, id + ".pcm"), spectrumPath = Path.Combine(dir, id + ".spectrum");
        // ToArray still returns the bytes even though disposing the writer closed the stream.
        bool saved = DataHelper.SavePcmData(packed.ToArray(), pcmPath, spectrumPath);
        Console.WriteLine("saved " + spectrumPath + " and " + pcmPath + ": " + saved);

        var setting = new SubtitleRenderSetting { FontName = "DejaVu Sans", FontSize = 28 };
        // The serialized bytes go to DataHelper's Base64 variant and back, so the printed
        // read-back checks both directions.
        string text = DataHelper.ConvertToBase64String(ProtoBufHelper.Serialize(setting));
        Console.WriteLine("setting: " + text);
        var back = ProtoBufHelper.DeSerialize<SubtitleRenderSetting>(DataHelper.ConvertFromBase64String(text));
        Console.WriteLine("read back: " + back.FontName + " " + back.FontSize);

        if (args.Length > 4)
        {
            var match = new VideoMatchResult { Match = new VideoData { VideoPath = args[4] }, MatchType = VideoMatchResult.VideoMatchType.ByFileName };
            // The open-action label depends on whether a file exists at the given path, and true
            // asks for the hot-key form.
            Console.WriteLine("video: " + match.GetMatchTypeString() + ", " + match.GetOpenActionName(true));
        }

        var form = new Form { Text = "Seek bar", Width = 420, Height = 140 };
        var bar = new CCProgressBar { Left = 10, Top = 60, Width = 380, Height = 10 };
        var tip = new MelroRio.Controls.ToolTip { Width = 60, Height = 24 };
        bool showTip = false;
        bar.OnValueChange = v =>
        {
            Console.WriteLine("value: " + v.ToString("0.000"));
            tip.Text = v.ToString("0.00");
            showTip = true;
            form.Invalidate();
        };
        // Releasing the mouse hides the tip; the next value change shows it again.
        bar.MouseUp += (s, e) => { showTip = false; form.Invalidate(); };
        form.Paint += (s, e) =>
        {
            if (!showTip) return;
            // Centres the tip over the thumb and lifts it 30 pixels: at Value 0.5 the origin is 10
            // + 190 − 30 = 170 across and 60 − 30 = 30 down, so the 24-pixel tip ends above the
            // bar at 60.
            e.Graphics.TranslateTransform(bar.Left + (float)(bar.Value * bar.Width) - (float)tip.Width / 2, bar.Top - 30);
            tip.Draw(e.Graphics);
        };
        form.Controls.Add(bar);
        Application.Run(form);
        return 0;
    }
}
