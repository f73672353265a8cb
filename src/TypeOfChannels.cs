/// <summary>
/// Selects which kind of list a row opens: movies, series or episodes.
/// </summary>
public enum TypeOfChannels
{
    MOVIE,
    SERIES,
    EPISODE
}
