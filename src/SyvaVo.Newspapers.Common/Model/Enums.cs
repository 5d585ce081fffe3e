/*
 * Two enums naming where a news item is shown and how lists are ordered.
 */
namespace SyvaVo.Newspapers.Common.Model
{
    public enum ShowNewsInType { InsideThisApp, DefaultBrowser };

    public enum SortingType { FrequentlyRead, Alphabetically };
}
