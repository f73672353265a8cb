using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Category tile of the category list. A live category opens its channels.
/// </summary>
public class Categorys : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] Text CategoryName;
    [SerializeField] Text ChannelCount;
    Categories category;
    string type;

    public void Init(string name, string count, Categories category, string type)
    {
        CategoryName.text = ArabicSupport.ArabicFixer.Fix(name);
        ChannelCount.text = count;
        this.category = category;
        this.type = type;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (type == "Live")
        {
            GameController.Instance.CurrentCategories = category;
            // The "Default" sort shows the channels in the order the panel sent them.
            GameController.Instance.Default_availableChannel = GameController.Instance.CurrentUserChannels.available_channels_LiveStream.FindAll(x => x.category_id == category.category_id);
            GameController.Instance.OpenChannelListPanel(category);
        }
    }
}
