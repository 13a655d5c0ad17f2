/*
 * Builds a list of IRASApiDto from submission info and reports progress through a callback that
 * takes an int, a string and a bool.
 */
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    using System;
    using System.Collections.Generic;
    using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
    using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;

    public interface IIrasApiManager
    {
        List<IRASApiDto> Build(IrasSubmissionInfo IrasSubmissionInfo, Action<int, string,bool> progressCallback);
    }
}
