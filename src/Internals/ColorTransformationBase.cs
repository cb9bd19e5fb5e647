/*
 * Holds the colour shared by both colour transformation kinds; only the constructor sets it.
 */
namespace Priberex.ImportExport.Core.Internals
{
    internal abstract class ColorTransformationBase<T>
    where T : class
    {
        public Color Color { get; private set; }

        public ColorTransformationBase(Color color) => Color = color;
    }
}
