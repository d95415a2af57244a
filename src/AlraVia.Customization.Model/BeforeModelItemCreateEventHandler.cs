using System;

namespace AlraVia.Customization.Model
{
    /// <summary>
    /// EventHandler for BeforeModelItemCreate
    /// </summary>
    public delegate void BeforeModelItemCreateEventHandler(object sender, BeforeModelItemCreateEvent eventArgs);
}
