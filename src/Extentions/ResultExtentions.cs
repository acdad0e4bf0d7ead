/*
 * Extension methods turn a result's error or message collection into numbered text, one entry per
 * line, and return an empty string when that collection is null.
 */
using GarreRex.API.DataModels.Common;
using System.Text;

namespace GarreRex.Extentions;

public static class ResultExtentions
{
    public static string ErrorsToString(this ResultInfoDoWithErrorsDto res)
    {
        if (res.Errors == null) return string.Empty;
        var sb = new StringBuilder();
        var nr = 1;
        foreach (var i in res.Errors)
        {
            // Only each error's Value is printed, so two errors produce the lines "1) first" and
            // "2) second".
            sb.AppendLine($"{nr++}) {i.Value}");
        }
        return sb.ToString();
    }

    public static string MessagesToString(this ResultInfoDoWithErrorsDto res)
    {
        if (res.Messages == null) return string.Empty;
        var sb = new StringBuilder();
        var nr = 1;
        foreach (var i in res.Messages)
        {
            // Messages are printed as they are, each followed by a line break.
            sb.AppendLine($"{nr++}) {i}");
        }
        return sb.ToString();
    }
}
