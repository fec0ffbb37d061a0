/*
 * Gives even-indexed bars the fore brush and odd-indexed bars the back brush, whatever their
 * character.
 */
using System.Drawing;

internal abstract class AlternatingBarRenderer : BarcodeRenderer
{
  public AlternatingBarRenderer()
  {
  }

  public override Brush GetBrush(
  char bar,
  int index)
  {
    Brush brush;
    if (index % 2 == 0)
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
