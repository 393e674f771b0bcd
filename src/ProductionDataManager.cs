/// <summary>
/// The back end's address that the hard-coded request URLs start with.
/// </summary>
public static class ProductionDataManager
{
    public const string BaseUrl = "https://game-api.example/";
}
