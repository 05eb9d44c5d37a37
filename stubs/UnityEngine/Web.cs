// Stand-in of the engine's WWW (not it): a plain holder of a request's address and its answer.
// Nothing is sent from this machine; the stand-in that answers sets the text or the error.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }
        public string text { get; set; }
        public string error { get; set; }
        public override bool keepWaiting => false;
    }
}
