using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a message in the popup.
/// </summary>
public class ErrorManager : MonoBehaviour
{
    public static ErrorManager Instance;
    public GameObject ErrorPopup;
    public Text ErrorText;

    private void Awake()
    {
        Instance = this;
    }

    public void showError(string message)
    {
        ErrorText.text = message;
        ErrorPopup.SetActive(true);
    }
}
