/*
 * Describes one submission: employer reference, year, batch, type, document and IRAS status
 * fields, plus the employees it covers.
 */
using System;
using System.Collections.Generic;


namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
public class IRASApiDto
{
    public int RecordId { get; set; }
    public string EmployerTaxRefNumber { get; set; }
    /// <summary>
    /// Text, not a number, unlike IRASYEAR in IRASPayLoad.
    /// </summary>
    public string Year { get; set; }
    public string? Batch { get; set; }
    public string SubmissionType { get; set; }
    public string? DocumentId { get; set; }
    public string? DocumentData { get; set; }
    public string? SubStatus { get; set; }
    public string? IrasStatusCode { get; set; }
    public string? IrasMessage { get; set; }
    public string? UserId { get; set; }
    public DateTime? SubDate { get; set; }
    public int? Total { get; set; }
    public int? LogId { get; set; }
    public int? Revision { get; set; }
    public string? Ir8aType { get; set; }
    public string? IsDirty { get; set; }

    /// <summary>
    /// Has no initializer, so it is null until a list is assigned.
    /// </summary>
    public List<EmpData> EmpDatas { get; set; }
}
