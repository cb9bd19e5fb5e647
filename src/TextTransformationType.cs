/*
 * Text styles for headers and cells; None is the default value 0.
 */
namespace Priberex.ImportExport.Core;

public enum TextTransformationType
{
    None,
    Bold,
    Italic,
    Strikethrough,
    Underline,
    Subscript,
    Superscript
}
