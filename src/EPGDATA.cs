/*
 * Holds the programme guide as one serializable list, empty at first.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EPGDATA
{
    public List<programme> epgProgramme = new List<programme>();
}
