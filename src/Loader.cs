/*
 * Shows and hides one panel through a static Instance that Awake sets. The timed overload hides
 * the panel after a delay, using a coroutine on this component.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows and hides the loading spinner.
/// </summary>
public class Loader : MonoBehaviour
{
    public static Loader Instance;
    public GameObject LoaderPanel;

    private void Awake()
    {
        Instance = this;
    }

    public void LoaderActivation()
    {
        LoaderPanel.SetActive(true);
    }

    public void Loaderdeactivation()
    {
        LoaderPanel.SetActive(false);
    }

    /// <summary>
    /// The delay counts scaled time. If this GameObject is deactivated or destroyed first, the
    /// coroutine stops and the panel stays shown.
    /// </summary>
    public void Loaderdeactivation(float seconds)
    {
        StartCoroutine(DeactivateAfter(seconds));
    }

    IEnumerator DeactivateAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Loaderdeactivation();
    }
}
