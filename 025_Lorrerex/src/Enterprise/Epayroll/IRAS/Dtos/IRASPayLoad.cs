/*
 * Base filter for payloads; Document defaults to "O", IR8AType to "C", and the strings to empty.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
public class IRASPayLoad
{
    public int Revision { get; set; }
    public int IRASYEAR { get; set; }
    public string Document { get; set; } = "O";
    public string RegistrationNumber { get; set; } = string.Empty;
    public string IR8AType { get; set; } = "C";
    public string UID { get; set; } = string.Empty;
}
