/*
 * Paints a bar with the fore brush when its character is '1', and with the back brush for any
 * other character.
 */
using System.Drawing;

internal abstract class BinaryBarRenderer : BarcodeRenderer
{
  public BinaryBarRenderer()
  {
  }

  public override Brush GetBrush(
  char bar,
  int index)
  {
    Brush brush;
    if (bar == '1')
    {
      brush = this.ForeBrush;
    }
    else
    {
      brush = this.BackBrush;
    }
    return brush;
  }
}
