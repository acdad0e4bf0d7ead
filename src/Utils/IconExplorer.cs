using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace GarreRex.Utils;




/// <summary>
/// Pomůcka pro vyhledání konkrétní ikony
/// na začátku metody je možno nastavit od jakého písme bude seznam pořadí zobrazován (protože je paskvile)
/// </summary>
public static class IconExplorer
{
    [SuppressMessage("Style", "IDE0059:Unnecessary assignment of a value", Justification = "<Pending>")]
    public static string Explorer(int start = 0xF000)
    {
        int f003c = "\uF03C\uF030"[0];
        StringBuilder stringBuilder = new StringBuilder();
        int i = start;
        int row;
        int column;
        for (row = 0; row < 10; row++)
        {
            for (column = 0; column < 10; column++)
            {
                // Row and column already give the offset from start, so i itself never changes.
                int unicode = i + (10 * row + column);
                stringBuilder.Append((char)unicode);
            }

            stringBuilder.AppendLine();
        }

        return stringBuilder.ToString();

   
    }
}
