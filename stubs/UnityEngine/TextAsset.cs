// Stand-in for Unity's engine (UnityEngine.TextAsset): a text file of the project.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
