namespace DrabeTix.Cluster;

/// <summary>
/// Callback für das Lesen des Zeitstempel
/// </summary>
public delegate double SampleHistogram();
