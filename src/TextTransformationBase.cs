namespace Priberex.ImportExport.Core;

/// <summary>
/// Holds the text styling shared by plain and computed-column text rules.
/// </summary>
public abstract class TextTransformationBase<T> where T : class
{
    public TextTransformationType TextTransformationType { get; private set; }

    protected TextTransformationBase(TextTransformationType textTransformationType) => TextTransformationType = textTransformationType;
}
