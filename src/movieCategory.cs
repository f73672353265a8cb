using UnityEngine;
using UnityEngine.UI;
using frame8.ScrollRectItemsAdapter;

/// <summary>
/// A row of the movies, series or episodes screen: the category's name and its posters.
/// </summary>
public class movieCategory : MonoBehaviour
{
    [SerializeField] Text CategoryName;
    [SerializeField] IPTVScroolView_MovieCategory ScrollView;

    public void Init_Movie(Categories category)
    {
        Init(category, TypeOfChannels.MOVIE);
    }

    public void Init_Series(Categories category)
    {
        Init(category, TypeOfChannels.SERIES);
    }

    public void Init_Episode(Categories category)
    {
        Init(category, TypeOfChannels.EPISODE);
    }

    // Hands the row over at once: the caller's search result is this row's only now.
    void Init(Categories category, TypeOfChannels typeOfChannels)
    {
        CategoryName.text = ArabicSupport.ArabicFixer.Fix(category.category_name);
        GameController.Instance.OpenMovieListPanel(category, ScrollView, typeOfChannels);
    }
}
