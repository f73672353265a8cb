// Stand-in for the EasyTween plug-in: opening or closing its target object, without animation.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    public GameObject Target;

    public void OpenCloseObjectAnimation()
    {
        Target.SetActive(!Target.activeSelf);
    }
}
