/*
 * Models that an API's JSON responses deserialize into: a nullable return code, an Info block with
 * a message code, a message and warning and field-level lists, and a Data block with an
 * acknowledgement code. ServerConfig is also here; HeaderTenantProvider.GetConfig fills it from a
 * key-vault secret.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Data;
public class ApiResponseModel
{
    /// <summary>
    /// Nullable, so a response without a return code leaves it null rather than 0.
    /// </summary>
    public int? ReturnCode { get; set; }

    public Info Info { get; set; }

    public Data Data { get; set; }
}

public class Data
{
    public string AcknowledgementCode { get; set; }
}
public class FieldInfo
{
    public string Section { get; set; }

    public string Field { get; set; }

    public string Message { get; set; }
    public string RecordId { get; set; }

}

public class Info
{
    public string MessageCode { get; set; }

    public string Message { get; set; }

    public List<Warning> Warnings { get; set; }
    /// <summary>
    /// Has the same four members as Warning, so either list can be read with the same code.
    /// </summary>
    public List<FieldInfo> FieldInfoList { get; set; }

}


public class ServerConfig
{
    public string ServerName { get; set; }
    public string CertificateName { get; set; }
    public string TenantId { get; set; }
    public string ClientId { get; set; }

}
public class Warning
{
    public string Section { get; set; }

    public string Field { get; set; }

    public string Message { get; set; }

    public string RecordId { get; set; }
}
