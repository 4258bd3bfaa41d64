namespace AlneDor.Model
{
    /// <summary>
    /// The locationTypeID of a resource's file entry: 1 is the file itself, 2 its stream.
    /// </summary>
    public enum DocumentTypeEnum
    {
        On_Demand = 1,
        Stream = 2
    }
}
