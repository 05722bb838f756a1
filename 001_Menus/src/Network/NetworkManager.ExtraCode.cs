namespace Network
{
  public partial class NetworkManager
  {
    /// <summary>
    /// Keys of the values in a realtime packet; the same indices as DataIndex, which RealtimeNetworkManager reads.
    /// </summary>
    public enum ExtraCode : uint
    {
      Blunder            = DataIndex.Success,
      JobId              = DataIndex.JobId,
      Origin             = DataIndex.OriginBuilding,
      Target             = DataIndex.TargetBuilding,
      TimeCost           = DataIndex.TimeCost,
      ItemId             = DataIndex.ItemId,
      EducationType      = DataIndex.Education,
      EducationLevel     = DataIndex.EducationLevel,
      Cancelled          = DataIndex.Cancelled,
      Currency           = DataIndex.Cash,
      AmountWithInterest = DataIndex.Interest,
      Inflation          = DataIndex.InflationValue,
      BoundHealth        = DataIndex.HealthEffect,
      BoundHappiness     = DataIndex.HappinessEffect,
      TabIndex           = DataIndex.Index,
      Data               = DataIndex.PlayerInfo,
      CrimeDuration      = DataIndex.CrimeDuration,
      EmojiType          = DataIndex.Type,
      EmojiIndex         = DataIndex.Number,
    }
  }
}
