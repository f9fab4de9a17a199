namespace Melteria.Masterdata.Args.Shared;

/// <summary>
/// A point on the map, as a branch's location.
/// </summary>
public class GeoLocation(double latitude, double longitude)
{
    public double Latitude { get; set; } = latitude;
    public double Longitude { get; set; } = longitude;
}
