/*
 * A form whose windows are shown without being activated, so opening it leaves focus where it was.
 */
using System;
using System.Windows.Forms;

namespace Qualerel{
  [Serializable]
  public class TabTooltipForm : Form{
    protected override bool ShowWithoutActivation{
      get { return true; }
    }

    protected override CreateParams CreateParams{
      get{
        CreateParams p = base.CreateParams;
        p.ExStyle |= 0x08000000;
        return p;
      }
    }
  }
}
