/*
 * Declares three calls: set a file name, start recording, stop recording.
 */
namespace SolreVia.Recorder
{
    public interface ISpeechRecorder
    {
        void SetFileName(string fileName);

        void StartRec();

        void StopRec();
    }
}
