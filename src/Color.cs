namespace Priberex.ImportExport.Core;

/// <summary>
/// Font and cell colours; the adapter maps each onto the spreadsheet's standard indexed colours, so
/// both file formats show the same colour.
/// </summary>
public enum Color
{
    Black,
    White,
    Red,
    Green,
    Blue,
    Yellow,
    Orange,
    Grey
}
