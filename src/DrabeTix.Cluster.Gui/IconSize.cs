namespace DrabeTix.Cluster.Gui;

/// <summary>
/// Legt die Icon-Größe fest, welche für die Anzeige von Icons in der 
/// Trefferliste verwendet werden soll.
/// </summary>
public enum IconSize
{
    // Die Item-Icon-Größe der Trefferliste sind 48x48 Pixel. 
    /// <summary>
    /// Die Icongröße in der Trefferliste ist 48x48
    /// </summary>
    Large,

    // Die Item-Icon-Größe der Trefferliste sind 16x16 Pixel. 
    /// <summary>
    /// Die Icongröße in der Trefferliste ist 16x16
    /// </summary>
    Small,

    // Die Icon-Größe passt sich der Nutzerkonfiguration der Pc-Umgebung an.
    /// <summary>
    /// Die Icon-Größe passt sich der Nutzerkonfiguration der Pc-Umgebung an.
    /// </summary>
    Shell
}
