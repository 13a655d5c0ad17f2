/*
 * Declares one asynchronous step that turns an IrasSubmissionInfo into a list of IRASApiDto
 * records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Interface
{
    public interface IIrasApiManager
    {
        Task<List<IRASApiDto>> Build(IrasSubmissionInfo IrasSubmissionInfo);


    }
}
