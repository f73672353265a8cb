using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A saved user's tile on the manage-user panel.
/// </summary>
public class ManageUser : MonoBehaviour
{
    [SerializeField] Text NickName;

    public void Init(USERDATA userData)
    {
        NickName.text = userData.user_info.nickName;
    }
}
