using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Live channel tile: shows the channel and plays it in the live player when clicked.
/// </summary>
public class CateegoryTemplate : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] Text ChannelName;
    [SerializeField] Image ChannelImage;
    AvailableChannel channel;

    public void Init(AvailableChannel channel)
    {
        this.channel = channel;
        ChannelName.text = ArabicSupport.ArabicFixer.Fix(channel.name);
        ChannelImage.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(channel.stream_icon))
        {
            StartCoroutine(GetSprite(channel.stream_icon));
        }
    }

    // The icon is cached as PNG under the name the EPG panel reads it back by.
    IEnumerator GetSprite(string url)
    {
        Texture2D texture;
        if (File.Exists(GameController.Instance.ScreenHandlerInstance.ResolvePath(url)))
        {
            texture = new Texture2D(50, 50);
            texture.LoadImage(File.ReadAllBytes(GameController.Instance.ScreenHandlerInstance.ResolvePath(url)));
        }
        else
        {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }
            texture = www.texture;
            File.WriteAllBytes(GameController.Instance.ScreenHandlerInstance.ResolvePath(url), texture.EncodeToPNG());
        }
        ChannelImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0f, 0f));
        ChannelImage.gameObject.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameController.Instance.channelIndex = GameController.Instance.CurrentCategories.availableChannel.IndexOf(channel);
        GameController.Instance.currentAvailableChannel = channel;

        GameController.Instance.UIControllerInstance.InnerCircleRawImageLive.SetActive(true);
        GameController.Instance.UIControllerInstance.ErrorTextLive.SetActive(false);

        GameController.Instance.umpPlayerObj_Live.SetActive(true);
        GameController.Instance.LiveVideoPlayLink = GameController.Instance.APIhandlerInstance.CreateLiveVideoURL(channel.stream_id.ToString(), GameController.Instance.LiveVideoPlayAPI, "ts");
        GameController.Instance.UMP_Live.Path = GameController.Instance.LiveVideoPlayLink;
        GameController.Instance.UMP_Live.Play();
    }
}
