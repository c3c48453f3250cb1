namespace SOLNOZO;

public partial struct RotatedRect
{
    /// <summary>
    /// The rectangle's centre and size, turned by angle degrees.
    /// </summary>
    public RotatedRect(QMT rect, float angle)
    {
        Center = new VMo(rect.X + rect.Width / 2f, rect.Y + rect.bG1() / 2f);
        Size = new bMh(rect.Width, rect.bG1());
        Angle = angle;
    }
}
