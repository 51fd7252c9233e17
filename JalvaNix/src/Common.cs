/*
 * Data contract carrying one serialized string member, DeviceSN.
 */
using System.Runtime.Serialization;

[DataContract]
public class Common
{
    [DataMember]
    public string DeviceSN { get; set; }
}
