// Stand-in for the text component: the text it would show.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        string shown = "";

        public string text
        {
            get { return shown; }
            set { shown = value ?? ""; }
        }
    }
}
