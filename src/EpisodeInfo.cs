/*
 * Marked serializable but declares no fields, so it carries no data.
 */
using System;

[Serializable]
public class EpisodeInfo
{
}
