/*
 * Holds favourites in two serializable lists of different element types, both empty at first.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FAVDATA
{
    public List<AvailableChannel> FavMovies = new List<AvailableChannel>();
    public List<AvailableChannel_Stream> FavSeries = new List<AvailableChannel_Stream>();
}
