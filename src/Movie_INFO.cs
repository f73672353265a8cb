/*
 * The nested serializable classes give the shape: info holds the text fields, the backdrop_path
 * list and a video object with the duration. Every value is a string, the rating and duration
 * included.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The panel's details of one movie.
/// </summary>
[Serializable]
public class Movie_INFO
{
    public MovieInfo info;

    [Serializable]
    public class MovieInfo
    {
        public string description;
        public string director;
        public string releasedate;
        public string genre;
        public string actors;
        public string rating;
        public string cover_big;
        public string movie_image;
        public List<string> backdrop_path;
        public VideoInfo video;
    }

    [Serializable]
    public class VideoInfo
    {
        public string duration;
    }
}
