using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cell of the programme guide.
/// </summary>
public class EpgTemplate : MonoBehaviour
{
    [SerializeField] Text EpgText;

    public void Init(string text)
    {
        EpgText.text = ArabicSupport.ArabicFixer.Fix(text);
    }
}
