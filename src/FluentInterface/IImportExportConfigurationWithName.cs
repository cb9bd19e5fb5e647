/*
 * Configuration-level builder for date formatting and column header naming, through either a
 * convention or a resolver; each call returns this interface, so the calls chain in any order.
 */
using System.Globalization;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface IImportExportConfigurationWithName<T> : IFluentInterface where T : class
{
    IImportExportConfigurationWithName<T> DateTimeFormatInfo(DateTimeFormatInfo dateTimeFormatInfo);
    IImportExportConfigurationWithName<T> ColumnHeaderTextConvention(IColumnHeaderTextConvention convention);
    IImportExportConfigurationWithName<T> ColumnHeaderTextResolver(IColumnHeaderTextResolver resolver);
}
