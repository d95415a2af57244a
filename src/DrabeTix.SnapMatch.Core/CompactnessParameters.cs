using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// Parameter für Matching-Kompaktheitskriterium
    /// </summary>
    [Serializable]
    public class CompactnessParameters : INotifyPropertyChanged
    {
        /// <summary>
        /// horizontaler MaxMatchesDistance (Kompaktheit in horizontaler Richtung)
        /// </summary>
        private int horMaxMatchesDistance;

        /// <summary>
        /// vertikaler MaxMatchesDistance (Kompaktheit in vertikaler Richtung)
        /// </summary>
        private int verMaxMatchesDistance;

        /// <summary>
        /// soll für jede Spalte das Kompaktheitstest stattfinden
        /// </summary>
        private bool allColumns;

        /// <summary>
        /// welche Spalten sollen betrachtet werden, falls allColumns false ist
        /// </summary>
        private List<string> compactColumns;

        /// <summary>
        /// Event, das auftritt, wenn eine Eigenschaft dieses Objekts geändert wird.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public CompactnessParameters()
        {
            // Distances of 0 mean no compactness limit, so MaxMatchesDistanceSet is false. With
            // allColumns true, the column list has no effect.
            Init(0, 0, true, null);
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="horMaxMatchesDistance">der horizontale Matching-Abstand der Kompaktheit</param>
        /// <param name="verMaxMatchesDistance">der vertikale Matching-Abstand der Kompaktheit</param>
        public CompactnessParameters(int horMaxMatchesDistance, int verMaxMatchesDistance)
        {
            Init(horMaxMatchesDistance, verMaxMatchesDistance, true, null);
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="horMaxMatchesDistance">der horizontale Matching-Abstand der Kompaktheit</param>
        /// <param name="verMaxMatchesDistance">der vertikale Matching-Abstand der Kompaktheit</param>
        /// <param name="allColumns">soll für jede Spalte das Kompaktheitstest stattfinden</param>
        public CompactnessParameters(int horMaxMatchesDistance, int verMaxMatchesDistance, bool allColumns)
        {
            Init(horMaxMatchesDistance, verMaxMatchesDistance, allColumns, null);
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="horMaxMatchesDistance">der horizontale Matching-Abstand der Kompaktheit</param>
        /// <param name="verMaxMatchesDistance">der vertikale Matching-Abstand der Kompaktheit</param>
        /// <param name="compactColumns">Spaltenliste, die als kompakt angesehen werden sollen</param>
        public CompactnessParameters(int horMaxMatchesDistance, int verMaxMatchesDistance, List<string> compactColumns)
        {
            // Passing a column list switches allColumns off, so only the listed columns are
            // tested.
            Init(horMaxMatchesDistance, verMaxMatchesDistance, false, compactColumns);
        }

        /// <summary>
        /// der horizontale Matching-Abstand, indiziert die abzutestende Kompaktheit
        /// </summary>
        public int HorMaxMatchesDistance
        {
            get
            {
                return horMaxMatchesDistance;
            }
            set
            {
                // The event is raised only when the value actually changes.
                if (horMaxMatchesDistance != value)
                {
                    horMaxMatchesDistance = value;
                    OnPropertyChanged("HorMaxMatchesDistance");
                }
            }
        }

        /// <summary>
        /// der vertikale Matching-Abstand, indiziert die abzutestende Kompaktheit
        /// </summary>
        public int VerMaxMatchesDistance
        {
            get
            {
                return verMaxMatchesDistance;
            }
            set
            {
                if (verMaxMatchesDistance != value)
                {
                    verMaxMatchesDistance = value;
                    OnPropertyChanged("VerMaxMatchesDistance");
                }
            }
        }

        /// <summary>
        /// soll für jede Spalte das Kompaktheitstest stattfinden
        /// </summary>
        public bool AllColumns
        {
            get
            {
                return allColumns;
            }
            set
            {
                if (allColumns != value)
                {
                    allColumns = value;
                    OnPropertyChanged("AllColumns");
                }
            }
        }

        /// <summary>
        /// welche Spalten sollen betrachtet werden, falls allColumns false ist
        /// </summary>
        public List<string> CompactColumns
        {
            get
            {
                return compactColumns;
            }
            set
            {
                // Lists are compared by reference. Assigning a different list with equal content
                // still raises the event, while changing the current list in place raises nothing.
                if (compactColumns != value)
                {
                    compactColumns = value;
                    OnPropertyChanged("CompactColumns");
                }
            }
        }

        /// <summary>
        /// ist ein Wert für die Kompaktheit gesetzt? (d.h. größer 0)
        /// </summary>
        public bool MaxMatchesDistanceSet
        {
            // A value above 0 in either direction counts; negative values count as not set.
            get { return horMaxMatchesDistance > 0 || verMaxMatchesDistance > 0; }
        }

        /// <summary>
        /// Initialisierung
        /// </summary>
        /// <param name="horMaxMatchesDistance">der horizontale Matching-Abstand der Kompaktheit</param>
        /// <param name="verMaxMatchesDistance">der vertikale Matching-Abstand der Kompaktheit</param>
        /// <param name="allColumns">soll für jede Spalte das Kompaktheitstest stattfinden</param>
        /// <param name="compactColumns">welche Spalten sollen betrachtet werden, falls allColumns false ist</param>
        public void Init(int horMaxMatchesDistance, int verMaxMatchesDistance, bool allColumns, List<string> compactColumns)
        {
            // Fields are written directly, so no PropertyChanged is raised. A null list becomes an
            // empty list. A given list is kept by reference, so later changes by the caller show
            // here.
            this.horMaxMatchesDistance = horMaxMatchesDistance;
            this.verMaxMatchesDistance = verMaxMatchesDistance;
            this.allColumns = allColumns;
            if (compactColumns == null)
            {
                this.compactColumns = new List<string>();
            }
            else
            {
                this.compactColumns = compactColumns;
            }
        }

        /// <summary>
        /// kopiert Instanz nach other
        /// </summary>
        /// <param name="other">zu kopierende Werte</param>
        public void CopyTo(CompactnessParameters other)
        {
            // Scalars are copied without raising events on other. The column list goes through the
            // property as a fresh copy, so other raises a change for CompactColumns and does not
            // share the list. If this list is null, other keeps its own.
            other.horMaxMatchesDistance = this.horMaxMatchesDistance;
            other.verMaxMatchesDistance = this.verMaxMatchesDistance;
            other.allColumns = this.allColumns;

            if (this.compactColumns != null)
            {
                other.CompactColumns = new List<string>();
                other.CompactColumns.AddRange(this.compactColumns);
            }
        }

        /// <summary>
        /// setzt den Abstand der Kompaktheit im vertikalen sowie h-orizontalen Bereich auf den maximalen horizontalen bzw. vertikalen Abstand
        /// </summary>
        /// <param name="maxMatchesDistance">der setzende maximale Abstand</param>
        public void SetMaxMatchesDistance(int maxMatchesDistance)
        {
            // Both fields are set directly, so no PropertyChanged is raised.
            this.horMaxMatchesDistance = this.verMaxMatchesDistance = maxMatchesDistance;
        }

        /// <summary>
        /// nur zu testende Spalten, setzt AllColumn auf false
        /// </summary>
        /// <param name="compactColumns">zu prüfende Spalten</param>
        public void DemandCompactnessOnThese(string[] compactColumns)
        {
            // No event is raised, and the array is copied. A null array makes the List constructor
            // throw ArgumentNullException.
            this.allColumns = false;
            this.compactColumns = new List<string>( compactColumns);
        }

        /// <summary>
        /// wird es überhaupt bzgl. der Kompaktheit betrachtet?
        /// </summary>
        /// <param name="columnName">die betreffende Spalte</param>
        /// <returns>true</returns>
        public bool NeedsToBeCompact(string columnName)
        {
            // With allColumns true every column counts, whatever the list holds.
            return allColumns || IsSetAsCompact(columnName);
        }

        /// <summary>
        /// ist columnName als kompakt definiert worden?
        /// </summary>
        /// <param name="columnName">die betreffende Spalte</param>
        /// <returns>true, falls ist definiert</returns>
        public bool IsSetAsCompact(string columnName)
        {
            // Contains uses ordinal, case-sensitive string equality.
            return this.compactColumns.Contains(columnName);
        }

        /// <summary>
        /// Löst das PropertyChanged-Ereignis aus.
        /// </summary>
        /// <param name="propertyName">Der Name der geänderten Eigenschaft.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
