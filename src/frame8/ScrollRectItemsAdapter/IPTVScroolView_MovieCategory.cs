#region

using System;
using System.Collections;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Common;
using frame8.ScrollRectItemsAdapter.Util;
using frame8.ScrollRectItemsAdapter.Util.Drawer;
using frame8.ScrollRectItemsAdapter.Util.ExpandCollapseOnClick;
using UnityEngine;
using UnityEngine.Events;
using frame8.Logic.Misc.Other.Extensions;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;

#endregion


namespace frame8.ScrollRectItemsAdapter
{
    /// <summary>
    /// Lists movies, series or episodes. Whichever Init overload ran last sets typeOfChannel, and
    /// that decides which array UpdateViewsHolder reads.
    /// </summary>
    public class IPTVScroolView_MovieCategory : SRIA<MyParams, MovieItemViewsHolder>, ISizeChangesHandler
	{
		public UnityEvent OnItemsUpdated;
        public string typeOfChannel;
        /// <summary>
        /// UpdateViewsHolder indexes the chosen array by ItemIndex, so it must hold at least as
        /// many entries as the item count.
        /// </summary>
        public void Init(AvailableChannel[] avaiableChannel)
        {
            _Params.avaiableChannel = avaiableChannel;
            typeOfChannel = "Movie";
        }

        public void Init(AvailableChannel_Stream[] availableChannel_Streams)
        {
            _Params.avaiableChannel_Stream = availableChannel_Streams;
            typeOfChannel = "Series";
        }
        public void Init(Episode[] availableEpisode)
        {
            _Params.availableEpisode = availableEpisode;
            typeOfChannel = "Episode";
        }

        // Called by unity after Awake. We don't initialize in Awake because by the adapter user might need to initialize the
        // _Params member manually and the _Params initialization must come first
        // Always call the base implementation of a virtual method if you don't know what it does
        protected override void Start()
		{
			// Both initializing the data and calling the base Start() do NOT initialize the UI in the first frame!
			// If you need to execute code after the views have been initialized, start a coroutine
			_Params.NewModelCreator = (index) => CreateNewModel(index);
			// This line will call the Init variants and, after the views are initialized, will call ChangeItemCountTo(_Params.InitialItemCount)
			base.Start();

			// Call this after the adapter has been fully initialized if you want the drawer
			FindObjectOfType<ScreenHandler>().Init(this, true, true, true, true, true);
        }

		protected override MovieItemViewsHolder CreateViewsHolder(int itemIndex)
		{
			var instance = new MovieItemViewsHolder();
			// This is where you create an item's view holder, who is also the views pattern implementation.
			// This function is automatically called by the adapter the first time an item needs to be displayed. Here's how a view holder is
			// typically created:
			// This example assumes there's a prefab instance this script is attached to and it has a LayoutElement component. The presence of
			// a LayoutElement is not required ever (unless you change the XXXSize params in SRIA and set the ControlsSizes flags to false via
			// the Inspector), but here's how you'd typically control an item's size from an ISizeChangesHandler like this class

			instance.Init(_Params.itemPrefab, itemIndex);
			// When an item size is changed, normally either the item is expanded or collapsed, or ChangeItemCountTo is called (by user).
			// You need to call a method that changes the item size, i.e. ResizeIteContent(view, newSize)
			// In a simple way, you can do this from the view pattern object, but that's not recommended, because not until the user calls
			// UpdateViewsHolder(item) - which is always AFTER this method returns - is SDK aware of the change, calculates the layout and applies it

			return instance;
		}
		
		/// <summary>
		/// The Data model is fetched here, but what is shown comes only from the array picked by
		/// typeOfChannel. Any value other than "Movie" or "Series" takes the episode branch.
		/// </summary>
		protected override void UpdateViewsHolder(MovieItemViewsHolder newOrRecycled) {
            var model = _Params.Data[newOrRecycled.ItemIndex];
            // A recycled holder stops the poster download of the item it showed before.
            if (newOrRecycled.posterLoad != null)
            {
                StopCoroutine(newOrRecycled.posterLoad);
            }
            if (typeOfChannel == "Movie")
            {
                newOrRecycled.moviePoster.Init(_Params.avaiableChannel[newOrRecycled.ItemIndex]);
                // With no icon the poster is cleared and hidden. Otherwise the image keeps showing
                // whatever it had until the coroutine assigns the new sprite.
                if (string.IsNullOrEmpty(_Params.avaiableChannel[newOrRecycled.ItemIndex].stream_icon))
                {
                    newOrRecycled.moviePoster.SetMoviePoster(null);
                    newOrRecycled.movieImg.gameObject.SetActive(false);
                }
                else
                {
                    newOrRecycled.posterLoad = StartCoroutine(GetSprite_MoviePoster(_Params.avaiableChannel[newOrRecycled.ItemIndex].stream_icon, newOrRecycled.movieImg));
                }
            }
            else if (typeOfChannel=="Series")
            {
                newOrRecycled.moviePoster.Init(_Params.avaiableChannel_Stream[newOrRecycled.ItemIndex]);
                if (string.IsNullOrEmpty(_Params.avaiableChannel_Stream[newOrRecycled.ItemIndex].cover))
                {
                    newOrRecycled.moviePoster.SetMoviePoster(null);
                    newOrRecycled.movieImg.gameObject.SetActive(false);
                }
                else
                {
                    newOrRecycled.posterLoad = StartCoroutine(GetSprite_MoviePoster(_Params.avaiableChannel_Stream[newOrRecycled.ItemIndex].cover, newOrRecycled.movieImg));
                }
            }
            else
            {
                newOrRecycled.moviePoster.Init(_Params.availableEpisode[newOrRecycled.ItemIndex]);
                // Episodes carry no poster of their own here. Every episode shows the cover of
                // GameController.Instance.currentAvailableChannel_Stream, and none without one.
                if (string.IsNullOrEmpty(GameController.Instance.currentAvailableChannel_Stream.cover))
                {
                    newOrRecycled.movieImg.gameObject.SetActive(false);
                }
                else
                {
                    newOrRecycled.posterLoad = StartCoroutine(GetSprite_MoviePoster(GameController.Instance.currentAvailableChannel_Stream.cover, newOrRecycled.movieImg));
                }
            }
        }

		#region ISizeChangesHandler implementation

		bool ISizeChangesHandler.HandleSizeChangeRequest(RectTransform rt, float newSize)
		{
			// Returns null for items outside the viewport, which declines the request.
			var svh = GetItemViewsHolderIfVisible(rt);
			if (svh == null)
				return false; // The size change request is for an item not currently displayed

			// The drawer toggle decides whether the item's end edge or its start edge stays put
			// while resizing.
			var freezeEndEdge = DrawerCommandPanel.Instance.freezeItemEndEdgeToggle.isOn;
			RequestChangeItemSizeAndUpdateLayout(svh, newSize, keepItemEndEdgeStationary: freezeEndEdge, maintainScrollPosition: true);

			return true;
		}

		public void OnExpandedStateChanged(RectTransform rt, bool expanded)
		{
			var item = GetItemViewsHolderIfVisible(rt);
			if (item != null)
				_Params.Data[item.ItemIndex].expanded = expanded;
		}

		#endregion

		#region callbacks from views

		void OnAddItemRequested()
		{
			// Count is the index just past the last item, so the new item is appended.
			var index = _Params.Data.Count;

			// The model list is grown before InsertItems, so the adapter's count matches Data when
			// it lays out.
			_Params.Data.Insert(index, 1);
			InsertItems(index, 1, false);

			if (OnItemsUpdated != null)
				OnItemsUpdated.Invoke();
		}

		void OnRemoveItemRequested(bool fromEnd)
		{
			// Removing from an empty list does nothing.
			if (_Params.Data.Count == 0)
				return;

			var index = fromEnd ? _Params.Data.Count - 1 : 0;

			_Params.Data.RemoveAt(index);
			RemoveItems(index, 1, false);

			if (OnItemsUpdated != null)
				OnItemsUpdated.Invoke();
		}

		public void OnItemCountChangeRequested(int newCount)
		{
			// Unity cannot start a coroutine on an inactive object, so the request is dropped
			// while the object is inactive.
			if (gameObject.activeInHierarchy)
				StartCoroutine(FetchItemModelsFromServer(newCount, onDone: () => OnReceivedNewModels(newCount)));

			// If you don't need to stop at any point and all the information is already known, call
			// OnReceivedNewModels(newCount) directly
		}

		#endregion

		#region private helpers

		void OnReceivedNewModels(int newCount)
		{
			// Old models are discarded. New ones are made lazily by NewModelCreator when first
			// read.
			_Params.Data.Clear();
			_Params.Data.InitWithNewCount(newCount);

			ResetItems(_Params.Data.Count);

			if (OnItemsUpdated != null)
				OnItemsUpdated.Invoke();
		}

		IEnumerator FetchItemModelsFromServer(int count, Action onDone)
		{
			// Stands in for a one-second server delay. The count is not used.
			yield return new WaitForSeconds(1);
			// this is the last method to be called before the adapter would need this information

			onDone();
		}

		ExampleItemModel CreateNewModel(int itemIdex)
		{
			// Every model starts at the prefab's size along the scroll axis.
			return new ExampleItemModel() { title = "Item ", nonExpandedSize = _Params.ItemPrefabSize };
		}

        /// <summary>
        /// Bilinear resample of source into a new texture, which must be readable. Pixel index px
        /// maps to column px % targetWidth and row px / targetWidth. E.g. with width 120, px 250
        /// gives column 10 and row 2, so it samples u ≈ 0.083, v ≈ 0.017.
        /// </summary>
        Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
        {
            Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
            Color[] rpixels = result.GetPixels(0);
            float incX = (1.0f / targetWidth);
            float incY = (1.0f / targetHeight);
            for (int px = 0; px < rpixels.Length; px++)
            {
                rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * Mathf.Floor(px / targetWidth));
            }
            result.SetPixels(rpixels, 0);
            // Uploads the pixels and rebuilds the mip chain requested in the constructor.
            result.Apply();
            return result;
        }

        IEnumerator GetSprite_MoviePoster(string url, Image movieimg)
        {
            if (GetImagesFromResources(url))
            {
                var imageName = url.Replace("/", "");
                imageName = imageName.Replace(".", "");
                imageName = imageName.Replace(":", "");
                imageName += ".png";
                var fileData = File.ReadAllBytes(Application.persistentDataPath + "/" + imageName);
                // 50x50 is only a starting size, because LoadImage resizes the texture to the
                // decoded image.
                Texture2D tex = new Texture2D(50, 50);
                tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
                tex.Apply();
                FreePoster(movieimg);
                movieimg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                movieimg.gameObject.SetActive(true);
                yield return new WaitForSeconds(0);
            }
            else
            {
                WWW www = new WWW(url);
                yield return www;
                // A failed download, or an answer that is no picture, hides the image and is not kept.
                Texture2D texture = new Texture2D(50, 50);
                if (string.IsNullOrEmpty(www.error) && texture.LoadImage(www.bytes))
                {
                    // Always 120x120 whatever the source aspect. The same scaled texture is shown
                    // and handed to the cache writer below.
                    Texture2D poster = ScaleTexture(texture, 120, 120);
                    FreePoster(movieimg);
                    movieimg.sprite = Sprite.Create(poster, new Rect(0, 0, 120, 120), new Vector2(0, 0));
                    movieimg.gameObject.SetActive(true);
                    StartCoroutine(SaveImageInResources(poster, url));
                    yield return new WaitForSeconds(0);
                }
                else
                {
                    movieimg.gameObject.SetActive(false);
                }
                Destroy(texture);
                www.Dispose();
            }
        }

        // Frees the sprite and texture that an earlier update made for this image; the prefab's own sprite stays.
        void FreePoster(Image movieimg)
        {
            if (movieimg.sprite != null && movieimg.sprite != _Params.itemPrefab.Find("movieImage").GetComponent<Image>().sprite)
            {
                Destroy(movieimg.sprite.texture);
                Destroy(movieimg.sprite);
            }
        }

        bool GetImagesFromResources(string fileName)
        {
            if (File.Exists(ResolvePath(fileName)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }




        IEnumerator SaveImageInResources(Texture2D tex, string fileName)
        {
            // If the file already exists, for example written by an earlier download of the same
            // URL, nothing is written.
            byte[] bytes = tex.EncodeToPNG();
            if (!File.Exists(ResolvePath(fileName)))
            {
                FileStream fileInfo = System.IO.File.Open(ResolvePath(fileName), FileMode.OpenOrCreate);
                BinaryWriter writer = new BinaryWriter(fileInfo);
                writer.Write(bytes);
                writer.Close();
                fileInfo.Close();
                yield return new WaitForEndOfFrame();
            }
        }



        /// <summary>
        /// Drops '/', '.' and ':' and appends ".png". URLs that differ only in those characters
        /// share one cache file.
        /// </summary>
        string ResolvePath(string fileName)
        {
            fileName = fileName.Replace("/", "");
            fileName = fileName.Replace(".", "");
            fileName = fileName.Replace(":", "");
            return Application.persistentDataPath + "/" + fileName + ".png";
        }


        #endregion
    }

	/// <summary>
	/// Each instance gets its own random color when it is constructed.
	/// </summary>
	public class ExampleItemModel
	{
		public string title;
		public int icon1Index;
		public int icon2Index;
		public bool expanded;
		public float nonExpandedSize;
		public readonly Color color = Utils.GetRandomColor();
	}

	[Serializable]
    public class MyParams : BaseParamsWithPrefabAndLazyData<ExampleItemModel>
    {
        public AvailableChannel[] avaiableChannel;
        public AvailableChannel_Stream[] avaiableChannel_Stream;
        public Episode[] availableEpisode;
                public EpisodeInfo[] EpisodeInfo;

        public int initialSimulatedServerDelay;

        public  void Init(AvailableChannel[] avaiableChannel)
        {
            this.avaiableChannel = avaiableChannel;
        }

        public void Init(AvailableChannel_Stream[] avaiableChannel_Stream)
        {
            this.avaiableChannel_Stream = avaiableChannel_Stream;
        }
        public void Init(Episode[] availableEpisode)
        {
            this.availableEpisode = availableEpisode;
        }
        public void Init(EpisodeInfo[] availableInfo)
        {
            this.EpisodeInfo = availableInfo;
        }
    }
}
