// Stand-in for the text input field: the text typed into it.
using UnityEngine;

namespace TMPro
{
    public class TMP_InputField : MonoBehaviour
    {
        string typed = "";

        public string text
        {
            get { return typed; }
            set { typed = value ?? ""; }
        }
    }
}
