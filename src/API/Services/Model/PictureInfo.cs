/*
 * Plain holder pairing nullable picture bytes with a CachedTo timestamp.
 */
using System;

namespace GarreRex.API.Services.Model;

public class PictureInfo
{
    public byte[]? PictureData;
    public DateTime CachedTo;
}
