namespace ZENLARIX.LandXml
{
    /// <summary>
    /// Трансформация координат при совмещении изображения и координат
    /// </summary>
    public delegate float TransformCoord(double coord);
}
