/*
 * Describes a virtual simulator entry for a list UI: read-only name, comment, tip, features and
 * manikin type, plus an image looked up by manikin type. Commands bound in the UI raise
 * SelectEvent with the instance. Sorting puts entries that have a SortOrder before those without,
 * then orders by name. VirtualSimulatorVariant pairs a manikin type with a name and a feature
 * list.
 */
using Lleap.Ui.Base.Tools;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DaltaRix.SimulatorDiscovery
{
    public class VirtualSimulator : IComparable<VirtualSimulator>
    {
        string name = "";
        string comment = "";
        string tip = "";
        ManikinNameEnum manikinType = ManikinNameEnum.UnknownManikin;
        List<string> features = new List<string>();
        public VirtualSimulator(string name, ManikinNameEnum manikinType, string comment, string tip, List<string> features)
        {
            this.name = name;
            this.manikinType = manikinType;
            this.comment = comment;
            this.tip = tip;
            // The list is stored as passed, not copied, so later changes by the caller show
            // through Features.
            this.features = features;
        }

        public List<string> Features
        {
            get
            {
                return features;
            }
        }

        public string Name
        {
            get { return name; }
        }
        public string Comment
        {
            get { return comment; }
        }

        public ManikinNameEnum ManikinType
        {
            get { return manikinType; }
        }

        public string Tip
        {
            get { return tip; }
        }

        public BitmapImage ImageSource
        {
            get
            {
                return Simulator.GetImageSourceByManikinType(ManikinType, true);
            }
        }
        public event Action<VirtualSimulator> SelectEvent;
        /// <summary>
        /// -1 marks an entry with no explicit position; any other value is compared numerically.
        /// </summary>
        public int SortOrder = -1;

        void Select()
        {
            if (SelectEvent != null)
            {
                SelectEvent(this);
            }
        }
        public ICommand SelectCommand
        {
            get
            {
                // Each read of the property creates a new RelayCommand that calls Select, which
                // does nothing when SelectEvent has no handlers.
                return new RelayCommand(o => { Select(); });
            }
        }

        void SelectDblClick()
        {
        }
        public ICommand SelectCommandDblClick
        {
            get
            {
                return new RelayCommand(o => { SelectDblClick(); });
            }
        }

        /// <summary>
        /// Worked example: A with SortOrder 2 against B with -1 returns -1, so A sorts first; 2
        /// against 5 compares the numbers; -1 against -1 compares Name with culture-sensitive
        /// string comparison. other must not be null.
        /// </summary>
        public int CompareTo(VirtualSimulator other)
        {
            if (SortOrder != -1 && other.SortOrder == -1)
                return -1;
            if (SortOrder == -1 && other.SortOrder != -1)
                return 1;
            if (SortOrder != -1 && other.SortOrder != -1)
                return SortOrder.CompareTo(other.SortOrder);
            return this.Name.CompareTo(other.Name);
        }
    }

    public class VirtualSimulatorVariant
    {
        public List<string> Features { get; set; }
        public ManikinNameEnum Type { get; set; }
        public string Name { get; set; }

        public VirtualSimulatorVariant(ManikinNameEnum type, string name, List<string> features)
        {
            Type = type;
            Name = name;
            Features = features;
        }
    }
}
