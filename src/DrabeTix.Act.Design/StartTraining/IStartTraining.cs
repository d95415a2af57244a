/*
 * Declares the plug-in points of training. An extension is initialised with a base path, supplies
 * a selection control and its training items, and can ask for a folder to be cleared. Class-name
 * extensions carry old and new class names, and a runtime runs documents synchronously, can stop,
 * and signals each run and the finish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.StartTraining
{

    public interface ITrainingExtension
    {
        void Init(string basePath);
        UserControl GetSelectionDialog();
        List<TrainingItem> GetTrainingItems();

        event System.EventHandler ClearMyDocumentsToTrainFolder;

        string Text { get; set; }
        string ToString();
    }

    public interface IClassNamesTrainingExtension
    {
        ClassNames ClassNames { get; set; }
        ClassNames NewClassNames { get; set; }
    }

    public interface IRuntime
    {
        bool IsRunning { get; }
        void RunSync(Hashtable rtDocuments);
        void Stop();
        event System.EventHandler RunFinished;
        event System.EventHandler<RunEventArgs> SingleRunFinished;
    }

}
