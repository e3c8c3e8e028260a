/*
 * Wraps three radio buttons and reports which one is checked as an ActivationKind. The designer
 * checks Free initially.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace TorbeRo.Shared.Controls.Activation
{
    [Obfuscation]
    public partial class ActivationType : UserControl
    {
        public ActivationKind SelectedActivationType
        {
            get
            {
                // Checked in the order Free, then Trial. Any other state, including the third
                // button, yields Other.
                if (rdbFree.Checked)
                {
                    return ActivationKind.Free;
                }

                if (rdbTrial.Checked)
                {
                    return ActivationKind.Trial;
                }

                return ActivationKind.Other;
            }
        }

        public ActivationType()
        {
            InitializeComponent();
        }

        public enum ActivationKind
        {
            Free = 0,
            Trial = 1,
            Other = 2
        }
    }
}
