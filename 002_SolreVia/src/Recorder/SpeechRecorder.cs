/*
 * Records microphone audio into a wav file and turns it into text with Baidu speech recognition.
 * SetFileName gives the path that StartRec writes and Recognize later reads, so it has to be
 * called first. Recognize reads the file back, so it is used after StopRec has closed the writer.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Baidu.Aip.Speech;
using NAudio.Wave;
using Newtonsoft.Json.Linq;

namespace SolreVia.Recorder
{
    /// <summary>
    /// 听写：从麦克风录下 16kHz 单声道的 PCM（wav 文件），再用百度语音识别转成文字；应用的编号和密钥设置在 SolreVia.exe.config
    /// </summary>
    public class SpeechRecorder : ISpeechRecorder
    {
        private string fileName;
        private WaveInEvent waveIn;
        private WaveFileWriter writer;

        public void SetFileName(string fileName)
        {
            this.fileName = fileName;
        }

        public void StartRec()
        {
            // Stopping first means a second StartRec releases the earlier device and closes its
            // file before a new one is opened.
            StopRec();
            // 16 kHz, 16-bit, mono; the 16000 rate must match the rate passed to the recognizer in
            // Recognize.
            waveIn = new WaveInEvent { WaveFormat = new WaveFormat(16000, 16, 1) };
            writer = new WaveFileWriter(fileName, waveIn.WaveFormat);
            // Only BytesRecorded bytes are written, because the buffer can be larger than what was
            // captured.
            waveIn.DataAvailable += (sender, e) => writer.Write(e.Buffer, 0, e.BytesRecorded);
            waveIn.StartRecording();
        }

        public void StopRec()
        {
            // waveIn and writer are set and cleared together, so one null check covers both and a
            // repeated StopRec does nothing.
            if (waveIn != null)
            {
                waveIn.StopRecording();
                waveIn.Dispose();
                waveIn = null;
                writer.Dispose();
                writer = null;
            }
        }

        /// <summary>
        /// 识别录下的话
        /// </summary>
        public string Recognize()
        {
            byte[] pcm;
            using (WaveFileReader reader = new WaveFileReader(fileName))
            using (MemoryStream data = new MemoryStream())
            {
                // WaveFileReader reads only the data chunk, so pcm holds raw samples without the
                // wav header, as the "pcm" format expects.
                reader.CopyTo(data);
                pcm = data.ToArray();
            }
            Asr asr = new Asr(ConfigurationManager.AppSettings["BaiduAppId"], ConfigurationManager.AppSettings["BaiduOcrApiKey"], ConfigurationManager.AppSettings["BaiduOcrSecretKey"]);
            JObject result = asr.Recognize(pcm, "pcm", 16000);
            JToken text = result["result"];
            if (text == null)
            {
                throw new InvalidOperationException("语音识别失败：" + result.Value<string>("err_msg"));
            }
            // The candidate strings are joined with no separator, e.g. ["ab","c"] gives "abc".
            return string.Concat(text.Select(t => (string)t));
        }
    }
}
