/*
 * Form shown without taking focus: it reports ShowWithoutActivation and adds one extended style to
 * its creation parameters.
 */
using System;
using System.Windows.Forms;

namespace Qualerel {
  [Serializable]
  public class TabTooltipForm : Form {
    protected override bool ShowWithoutActivation {
      get {
        return true;
      }
    }
    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;
        cp.ExStyle = cp.ExStyle | 0x08000000;
        return cp;
      }
    }
  }
}
