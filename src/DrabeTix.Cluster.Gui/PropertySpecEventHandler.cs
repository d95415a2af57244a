namespace DrabeTix.Cluster;

/// <summary>
/// PropertySpecEventHandler für PropertySpecEvent
/// </summary>
public delegate void PropertySpecEventHandler(object sender,
                                              PropertySpecEventArgs e);
