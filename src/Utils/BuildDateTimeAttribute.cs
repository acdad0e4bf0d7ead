/*
 * Assembly-level attribute that holds a build date as a string, for reading at runtime.
 */
using System;

namespace GarreRex.Utils;

[AttributeUsage(AttributeTargets.Assembly)]
public class BuildDateTimeAttribute : Attribute
{
    public string Date { get; set; }

    public BuildDateTimeAttribute(string date)
    {
        Date = date;
    }
}
