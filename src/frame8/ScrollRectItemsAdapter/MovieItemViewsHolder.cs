using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.ScrollRectItemsAdapter
{
    /// <summary>
    /// Views of one poster: the MoviePoster on the item's root and the poster image it shows.
    /// </summary>
    public class MovieItemViewsHolder : BaseItemViewsHolder
    {
        public MoviePoster moviePoster;
        public Image movieImg;
        public Coroutine posterLoad;

        public override void CollectViews()
        {
            base.CollectViews();
            moviePoster = root.GetComponent<MoviePoster>();
            movieImg = root.Find("movieImage").GetComponent<Image>();
        }
    }
}
