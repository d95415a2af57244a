/*
 * Chooses between a single-column and a multi-column layout for FPR recognition.
 */
using System;

namespace DrabeTix.Modules.ImageToPdf
{
    public enum FprColumnLayout
    {
        Single,
        Multi
    }
}
