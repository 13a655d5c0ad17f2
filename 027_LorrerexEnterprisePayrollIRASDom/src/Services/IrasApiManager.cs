/*
 * Builds yearly IRAS employment-income submissions from payroll records, saves each batch as a
 * header record with one detail row per employee, then sends unsent records to a web API and
 * writes the outcome back. Build is the entry point: it stores and trims the submission info, then
 * either regenerates the data or loads what is still unsent and uploads it. Regeneration first
 * deletes unsent records, then batches employees from the IR8A records and share-option groups,
 * asks EmployeePersonalParticularService for each employee's particulars, and serializes each
 * batch to JSON. The methods pass results through instance fields such as _IrasSubmissionInfo,
 * _UploadedEmployees and _OrgAndSubmissionInfo, so every private method expects Build to have set
 * the submission info first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Lorrerex.DataUtil;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Utils;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Entities = Lorrerex.Enterprise.Payroll.IRAS.Entities;
using Exts = Lorrerex.DataUtil.Extensions;
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    /// <summary>
    /// One instance keeps the state of a single run in its fields, and each call to Build replaces
    /// that state.
    /// </summary>
    public class IrasApiManager : IIrasApiManager
    {

        /// <summary>
        /// Receives a percentage, a message and a flag; the flag is false only for the "No Data
        /// generated", "Validation failed" and "Submission failed" reports.
        /// </summary>
        private Action<int, string, bool> _progressCallback;
        /// <summary>
        /// Filled by Build from ApexWebApiConfigService and handed to OrgAndSubmissionInfoService
        /// before any batch is built.
        /// </summary>
        public  Data.ApexWebApiConfig ApiConfig { get; set; }=null;
        private ApexWebApiConfigService _ApexWebApiConfigService = null;
        private readonly EmployeePersonalParticularService _EmployeePersonalParticularService;
        private readonly OrgAndSubmissionInfoService _OrgAndSubmissionInfoService;
        /// <summary>
        /// Set by Build and read by every private method; most of them throw ArgumentNullException
        /// while it is still null.
        /// </summary>
        private IrasSubmissionInfo _IrasSubmissionInfo = null;
        /// <summary>
        /// Overwritten for every batch that is built, so after a loop it holds the values of the
        /// last batch, and CreateApiSubmissionData reads its totals from here.
        /// </summary>
        private orgAndSubmissionInfo _OrgAndSubmissionInfo = null;
        private List<IrasDataBatch> _IrasDataBatches = null;
        /// <summary>
        /// Reassigned by LoadApiSubmissionData, CreateApiSubmissionData and Build, so it holds the
        /// list produced by whichever ran last.
        /// </summary>
        private List<IRASApiDto> _IrasApiDtos = null;
        private IRASApiDto _IrasApiDto = null;
        readonly IrasRepositoryService _IrasRepositoryService = null;
        /// <summary>
        /// GetBatches fills this with employees already uploaded so EmployeeSubmmited can skip
        /// them; GetAdditionalShareOption later replaces it with the share-option employees.
        /// </summary>
        private List<EmpData> _UploadedEmployees = null;
        /// <summary>
        /// Queries the companies registered under the given tax reference and returns their trimmed
        /// codes, leaving out blank ones; it returns an empty list when the query returns null.
        /// </summary>
        private List<string> GetCompanyCodes(string EmployerTaxRefNumber)
        {
            // The guard checks the stored submission info rather than the argument, so a run
            // without Build fails here even when a reference is passed in.
            if (_IrasSubmissionInfo == null || string.IsNullOrEmpty(_IrasSubmissionInfo.employerTaxRefNumber))
            {
                throw new ArgumentNullException("_IrasSubmissionInfo", "IrasSubmissionInfo or EmployerTaxRefNumber cannot be null or empty.");
            }

            var companyCodes = new List<string>();
            var companies = _IrasRepositoryService.RepositoryCompanies.GetsAsync<Ir8aParameter>(new Ir8aParameter()
            {
                RegistrationNumber = EmployerTaxRefNumber.Trim()
            });
            if (companies != null)
            {
                foreach (var company in companies)
                {
                    if (!string.IsNullOrEmpty(company.CompanyCode))
                    {
                        companyCodes.Add(company.CompanyCode.Trim());
                    }
                }
            }
            return companyCodes;
        }

        /// <summary>
        /// Wires every helper service to the same repository service;
        /// EmployeePersonalParticularService is assembled from the personal, Appendix 8A, Appendix
        /// 8B and IR8A services, and a null repository service raises ArgumentNullException.
        /// </summary>
        public IrasApiManager(IrasRepositoryService IrasRepositoryService)
        {
            _IrasRepositoryService = IrasRepositoryService;
            if (IrasRepositoryService == null)
            {
                throw new ArgumentNullException(nameof(IrasRepositoryService));
            }
            _ApexWebApiConfigService = new ApexWebApiConfigService(_IrasRepositoryService);
            _OrgAndSubmissionInfoService = new OrgAndSubmissionInfoService(IrasRepositoryService);

            var personalService = new EmployeePersonalService(IrasRepositoryService);
            var apx8AService = new Appendix8AService(IrasRepositoryService);
            var apx8BService = new Appendix8BService(IrasRepositoryService);
            var r8AService = new Ir8AService(IrasRepositoryService);

            _EmployeePersonalParticularService = new EmployeePersonalParticularService(
                personalService, apx8BService, apx8AService, r8AService);

            _ApexWebApiConfigService = new ApexWebApiConfigService(_IrasRepositoryService);
            _IrasRepositoryService = IrasRepositoryService;
            if (IrasRepositoryService == null)
            {
                throw new ArgumentNullException(nameof(IrasRepositoryService));
            }
        }
        /// <summary>
        /// Turns share-option employees into batches, one per GrpId. For example, employees with
        /// GrpId 3, 3 and 7 give batches "3" and "7", both marked with document type "S". It
        /// returns an empty list when the submission info is null or when nobody qualifies.
        /// </summary>
        private List<IrasDataBatch> GetAdditionalShareOption()
        {
            var batches = new List<IrasDataBatch>();
            if (_IrasSubmissionInfo != null)
            {
                // The company code filter is used only when MCOVersion is set; otherwise an empty
                // code is sent.
                _UploadedEmployees = _IrasRepositoryService.AggregrateService.GetShareOptionAsync(new EmployeePersonalPayLoad()
                {
                    CompanyCode = _IrasSubmissionInfo.MCOVersion ? _IrasSubmissionInfo.CompanyCode : "",
                    IRASYEAR = _IrasSubmissionInfo.incomeYear,
                    RegistrationNumber = _IrasSubmissionInfo.employerTaxRefNumber.Alltrim(),
                    Document = _IrasSubmissionInfo.submissionType.Alltrim(),
                    Revision = _IrasSubmissionInfo.revision,
                    IR8AType = _IrasSubmissionInfo.iR8AType.Alltrim(),
                    UID = _IrasSubmissionInfo.uID.Alltrim()
                });
                if (_UploadedEmployees.Any())
                {
                    // The group key becomes the BatchId, which UploadApexAsync later parses back
                    // into an int for the Appendix 8B update, so it must stay numeric.
                    var groups = _UploadedEmployees.GroupBy(x => x.GrpId).ToArray();
                    foreach (var list in groups)
                    {
                        var empList = _UploadedEmployees.Where(x => x.GrpId == list.Key).ToList();
                        var batch = new IrasDataBatch()
                        {
                            BatchId = list.Key.ToString(),
                            EmpNos = empList,
                            DocumentType = "S"
                        };
                        batches.Add(batch);
                    }
                }
            }
            return batches;
        }
        /// <summary>
        /// Fills each share-option batch with the particulars of its employees and builds that
        /// batch's org and submission info. It works like CreateDatas but uses each employee's own
        /// GrpId and IR8A type "S".
        /// </summary>
        private List<IrasDataBatch> CreateAdditionalShareOption()
        {
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException("_IrasSubmissionInfo", "IrasSubmissionInfo cannot be null.");
            }
            if (_EmployeePersonalParticularService == null)
            {
                throw new ArgumentNullException("_EmployeePersonalParticularService", "EmployeePersonalParticularService cannot be null.");
            }
            var companyCodes = GetCompanyCodes(_IrasSubmissionInfo.employerTaxRefNumber.Alltrim());
            var batches = GetAdditionalShareOption();
            var totalCount = batches.Count;
            foreach (var batch in batches)
            {
                // RecordId restarts at 1 for each batch and counts the employees inside it.
                var employeePersonalParticularId = 0;
                var submission = new IRASSubmission();
                submission.EmployeePersonalParticulars = new List<employeePersonalParticular>();
                foreach (var item in batch.EmpNos)
                {
                    employeePersonalParticularId++;
                    var payload = new EmployeePersonalPayLoad()
                    {
                        MCOVERSION = _IrasSubmissionInfo.MCOVersion,
                        GrpId1 = item.GrpId,
                        GrpId2 = item.GrpId,
                        EmpNo = item.EmpNo,
                        IR8AType = "S",
                        RegistrationNumber = _IrasSubmissionInfo.employerTaxRefNumber.Alltrim(),
                        IRASYEAR = _IrasSubmissionInfo.incomeYear,
                        UID = _IrasSubmissionInfo.uID.Alltrim(),
                        RecordId = employeePersonalParticularId,
                        Document = _IrasSubmissionInfo.submissionType.Alltrim(),
                        Revision = _IrasSubmissionInfo.revision,
                        CompanyCode = _IrasSubmissionInfo.MCOVersion ? _IrasSubmissionInfo.CompanyCode : ""
                    };
                    // The nullable amounts below are read with .Value, so a missing amount throws
                    // InvalidOperationException and stops the whole run.
                    var employeePersonalParticular = _EmployeePersonalParticularService.EmployeePersonalParticular(payload);
                    // These amounts are copied onto the EmpData so that AddIrasApiDetail can write
                    // them into the detail rows without fetching them again.
                    item.Id = employeePersonalParticular.idNumber;
                    item.Salary = (double)employeePersonalParticular.ir8a.salary;
                    item.bonus = (double)employeePersonalParticular.ir8a.bonus;
                    item.grossCommission = (double)employeePersonalParticular.ir8a.grossCommission.Value;
                    item.directorFees = (double)employeePersonalParticular.ir8a.directorFees.Value;
                    item.cpfOrDesignatedFund = (double)employeePersonalParticular.ir8a.cpfOrDesignatedFund;
                    item.compensationForLossOfOffice = (double)employeePersonalParticular.ir8a.compensationForLossOfOffice.Value;
                    item.valueOfBenefitsInKind = (double)employeePersonalParticular.ir8a.valueOfBenefitsInKind.Value;
                    item.donationsDeductedThroughSalaries = (double)employeePersonalParticular.ir8a.donationsDeductedThroughSalaries;
                    item.contributionsToMosqueBuildingFund = (double)employeePersonalParticular.ir8a.contributionsToMosqueBuildingFund.Value;
                    item.employerContributionToPensionOrProvidentFundOutsideSg = (double)employeePersonalParticular.ir8a.employerContributionToPensionOrProvidentFundOutsideSg.Value;
                    item.excessOrVoluntaryCpfContributionByEmployer = (double)employeePersonalParticular.ir8a.excessOrVoluntaryCpfContributionByEmployer.Value;
                    item.gainsAndProfitsFromSOGS101b = (double)employeePersonalParticular.ir8a.gainsAndProfitsFromSOGS101b.Value;
                    item.gainsAndProfitsUnderS101g = (double)employeePersonalParticular.ir8a.gainsAndProfitsUnderS101g.Value;
                    item.gratuityNoticePayExGratiaPayment = (double)employeePersonalParticular.ir8a.gratuityNoticePayExGratiaPayment.Value;
                    item.lifeInsurancePremiumThroughSalaries = (double)employeePersonalParticular.ir8a.lifeInsurancePremiumThroughSalaries.Value;
                    item.othersIncome = (double)employeePersonalParticular.ir8a.othersIncome.Value;
                    item.allowances = (double)employeePersonalParticular.ir8a.allowances.Value;
                    item.gratuityNoticePayExGratiaPayment = (double)employeePersonalParticular.ir8a.gratuityNoticePayExGratiaPayment.Value;
                    item.valueOfBenefitsInKind = (double)employeePersonalParticular.ir8a.valueOfBenefitsInKind.Value;
                    item.totalIncome = (double)employeePersonalParticular.ir8a.totalIncome;
                    item.pensionRetirementBenefitsAccruedFrom1993 = (double)employeePersonalParticular.ir8a.pensionRetirementBenefitsAccruedFrom1993.Value;
                    submission.EmployeePersonalParticulars.Add(employeePersonalParticular);

                    // Progress is measured within the batch, for example employee 3 of 4 gives 300
                    // / 4 = 75, and it starts again at 0 for the next batch.
                    var progressBarValue = (employeePersonalParticularId * 100) / batch.EmpNos.Count;
                    _progressCallback?.Invoke(progressBarValue, $"Preparing API data Employee# {item.EmpNo}", true);
                }
                // The header info is built only after every employee has been added, because it is
                // derived from the finished submission.
                _OrgAndSubmissionInfo = _OrgAndSubmissionInfoService.Build(_IrasSubmissionInfo, submission);
                submission.OrgAndSubmissionInfo = _OrgAndSubmissionInfo;
                batch.submission = submission;
            }
            return batches;
        }

        /// <summary>
        /// Regular batches are created and saved before share-option batches, and the order
        /// matters. GetBatches filters against _UploadedEmployees before GetAdditionalShareOption
        /// overwrites that list.
        /// </summary>
        private List<IRASApiDto> CreateIrasDataset()
        {
            List<IRASApiDto> apis = new List<IRASApiDto>();
            var dtos = CreateDatas();
            var a1 = CreateApiSubmissionData(dtos);
            apis.AddRange(a1);
            // Share-option records are added only when there is at least one group.
            List<IrasDataBatch> dtos2 = CreateAdditionalShareOption();
            if (dtos2 != null && dtos2.Count > 0)
            {
                var a2 = CreateApiSubmissionData(dtos2);
                apis.AddRange(a2);
            }
            return apis;
        }
        /// <summary>
        /// Rebuilds DTOs from the stored header records that match the current year, tax reference,
        /// user, revision, submission type and company code. Records whose SubStatus is "Y" are
        /// left out, so only records that have not been accepted are returned.
        /// </summary>
        private List<IRASApiDto> LoadApiSubmissionData()
        {
            var systemInterface = _IrasRepositoryService.RepositoryIrasApi;
            var apiParam = new Entities.Model.IRASApi();
            apiParam.SubmissionType = _IrasSubmissionInfo?.submissionType;
            apiParam.Year = _IrasSubmissionInfo?.incomeYear.ToString();
            apiParam.EmployerTaxRefNumber = _IrasSubmissionInfo?.employerTaxRefNumber;
            apiParam.UserId = _IrasSubmissionInfo?.uID;
            apiParam.Revision = _IrasSubmissionInfo?.revision;
            apiParam.CompanyCode = _IrasSubmissionInfo.MCOVersion ? _IrasSubmissionInfo?.CompanyCode : "";
            var apis = systemInterface.GetsAsync<Entities.Model.IRASApi>(apiParam);
            _IrasApiDtos = new List<IRASApiDto>();
            foreach (var api in apis)
            {
                // "Y" is the status UploadApexAsync sets after an accepted, non-validation call;
                // those records are kept as they are.
                if (api.SubStatus == "Y")
                {
                    continue;
                }
                _IrasApiDtos.Add(new IRASApiDto()
                {
                    Batch = api.Batch,
                    Year = api.Year,
                    EmployerTaxRefNumber = api.EmployerTaxRefNumber,
                    UserId = api.UserId,
                    DocumentData = api.DocumentData,
                    DocumentId = api.DocumentId,
                    Revision = api.Revision,
                    SubmissionType = api.SubmissionType,
                    IrasMessage = api.IrasMessage,
                    IrasStatusCode = api.IrasStatusCode,
                    RecordId = api.RecordId,
                    Total = api.Total,
                    Appendix8A = api.APPENDIX8A,
                    Appendix8B = api.APPENDIX8B,
                    SubStatus = api.SubStatus,
                    IR8AType = api.Ir8aType,
                    SubDate = api.SubDate,
                    Acknowledge_Code = api.ACKNOWLEDGEMENT_CODE,
                    CompanyCode = api.CompanyCode,
                    SubmissionId = api.SUBMISSIONID
                });
            }
            return _IrasApiDtos;
        }
        /// <summary>
        /// Removes every stored record for the current submission whose SubStatus is not "Y",
        /// deleting each record's detail rows before the record itself. Accepted records survive a
        /// regeneration.
        /// </summary>
        private void DeleteApiSubmissionData()
        {
            var systemInterface = _IrasRepositoryService.RepositoryIrasApi;
            var apiParam = new Entities.Model.IRASApi();
            apiParam.SubmissionType = _IrasSubmissionInfo?.submissionType;
            apiParam.Year = _IrasSubmissionInfo?.incomeYear.ToString();
            apiParam.EmployerTaxRefNumber = _IrasSubmissionInfo?.employerTaxRefNumber;
            apiParam.UserId = _IrasSubmissionInfo?.uID;
            apiParam.Revision = _IrasSubmissionInfo?.revision;
            apiParam.CompanyCode = _IrasSubmissionInfo.CompanyCode;
            var apis = systemInterface.GetsAsync<Entities.Model.IRASApi>(apiParam);
            foreach (var api in apis)
            {
                if (api.SubStatus == "Y")
                {
                    continue;
                }
                // Detail rows are linked to their record only by RecordId, so they are found with
                // that key and removed by their AutoInc key.
                var dtls = _IrasRepositoryService.RepositoryIRASApiDtl.GetsAsync<Entities.Model.IRASApiDtl>(new Entities.Model.IRASApiDtl()
                {
                    RecordId = api.RecordId,
                });
                foreach (var dtl in dtls)
                {
                    _IrasRepositoryService.RepositoryIRASApiDtl.DeleteAsync(dtl.AutoInc);
                }
                _IrasRepositoryService.RepositoryIrasApi.DeleteAsync(api.RecordId);
            }
        }
        /// <summary>
        /// Writes one detail row per employee in the DTO under the given record key. Profit is the
        /// sum of the two gains fields, for example 1000 + 500 = 1500. The Gratuity3 to Gratuity5
        /// and GratuityAmt columns are always 0, and Revision must not be null because it is read
        /// with .Value.
        /// </summary>
        private void AddIrasApiDetail(IRASApiDto item, int recordId)
        {
            foreach (var emp in item.EmpDatas)
            {
                _IrasRepositoryService.RepositoryIRASApiDtl.AddAsync(new Entities.Model.IRASApiDtl()
                {
                    Revision = item.Revision.Value,
                    BatchInd = item.DocumentId,
                    RecordId = recordId,
                    EmpCode = emp.EmpNo,
                    Id = emp.Id,
                    Active = "Y",
                    GrossWage = emp.Salary,
                    CommissionAmt = emp.grossCommission,
                    Bonus = emp.bonus,
                    DirectorFee = emp.directorFees,
                    OtherAmt = emp.allowances,
                    ProfitBefore2003 = emp.gainsAndProfitsUnderS101g,
                    ProfitAfter2003 = emp.gainsAndProfitsFromSOGS101b,
                    Profit = emp.gainsAndProfitsFromSOGS101b + emp.gainsAndProfitsUnderS101g,
                    Gratuity2 = emp.compensationForLossOfOffice,
                    Gratuity1 = emp.gratuityNoticePayExGratiaPayment,
                    Gratuity3 = 0,
                    Gratuity4 = 0,
                    Gratuity5 = 0,
                    GratuityAmt = 0,
                    ValueInKind = emp.valueOfBenefitsInKind,
                    Variance = emp.excessOrVoluntaryCpfContributionByEmployer,
                    Total = emp.othersIncome,
                    CpfEe = emp.cpfOrDesignatedFund,
                    FundAmt = emp.donationsDeductedThroughSalaries,
                    Mosq = emp.contributionsToMosqueBuildingFund,
                    Lipd = emp.lifeInsurancePremiumThroughSalaries
                });
            }
        }
        /// <summary>
        /// Turns each batch into a DTO holding the batch's JSON document with SubStatus "U", then
        /// saves every DTO as a header record with detail rows. It returns the DTOs carrying their
        /// new RecordId values.
        /// </summary>
        private List<IRASApiDto> CreateApiSubmissionData(List<IrasDataBatch> irasDatas)
        {
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo));
            }
            // LowerCaseNamingPolicy decides the property names in the document that is later sent
            // to the API.
            var serializationOptions = new JsonSerializerOptions
            {
                PropertyNamingPolicy = new LowerCaseNamingPolicy(),
                WriteIndented = true
            };
            // The list is replaced on each call, so the share-option call in CreateIrasDataset
            // does not carry over the DTOs of the earlier call.
            _IrasApiDtos = new List<IRASApiDto>();
            foreach (var item in irasDatas)
            {
                // The two-second pause runs before each batch's timestamp is taken, so consecutive
                // batches in one call get different second-resolution SubmissionId values.
                System.Threading.Thread.Sleep(2000);
                var submissionId_date= DateTime.Now.ToString("yyyMMddhhmmss");
                var appVal = JsonSerializer.Serialize<IRASSubmission>(item.submission, serializationOptions);
                // Null-valued entries are removed from the serialized JSON before it is stored.
                appVal = IrasUtils.StripNulls_JsonDocument(appVal);
 
                // Share-option batches get IR8A type "S"; all other batches take the type from the
                // submission info.
                _IrasApiDto = new IRASApiDto()
                {
                    Batch = item.BatchId,
                    EmpDatas = item.EmpNos,
                    EmployerTaxRefNumber = _IrasSubmissionInfo.employerTaxRefNumber,
                    CompanyCode = _IrasSubmissionInfo.CompanyCode,
                    DocumentData = appVal,
                    LogId = 0,
                    Revision = _IrasSubmissionInfo.revision,
                    IrasStatusCode = "",
                    IrasMessage = "",
                    SubmissionType = _IrasSubmissionInfo.submissionType,
                    RecordId = 0,
                    Year = _IrasSubmissionInfo.incomeYear.ToString(),
                    SubDate = DateTime.Now,
                    SubStatus = "U",
                    Total = _OrgAndSubmissionInfo?.totalNumberIR8A,
                    Appendix8A = _OrgAndSubmissionInfo.totalNumberOfApp8A,
                    Appendix8B = _OrgAndSubmissionInfo.totalNumberOfApp8B,
                    Acknowledge_Code = "",
                    UserId = _IrasSubmissionInfo.uID,
                    DocumentId = "IRAS",
                    IsDirty = "F",
                    SubmissionId = submissionId_date,
                    IR8AType = item.DocumentType.Alltrim() == "S" ? "S" : _IrasSubmissionInfo.iR8AType
                };
                // All DTOs are built before anything is saved, so a failure while building one
                // batch leaves no records from this call.
                _IrasApiDtos?.Add(_IrasApiDto);
            }
            foreach (var item in _IrasApiDtos)
            {
                // The returned key links the detail rows to this record, and the upload updates it.
                int recordId = _IrasRepositoryService.RepositoryIrasApi.AddAsync(new Entities.Model.IRASApi()
                {
                    Batch = item.Batch,
                    Year = item.Year,
                    EmployerTaxRefNumber = item.EmployerTaxRefNumber,
                    UserId = item.UserId,
                    DocumentData = item.DocumentData,
                    DocumentId = item.DocumentId,
                    SubmissionType = item.SubmissionType,
                    IrasStatusCode = item.IrasStatusCode,
                    IrasMessage = item.IrasMessage,
                    SubDate = DateTime.Now,
                    SubStatus = item.SubStatus,
                    Total = item.Total,
                    Revision = _IrasSubmissionInfo.revision,
                    CompanyCode = item.CompanyCode,
                    SUBMISSIONID = item.SubmissionId,
                    APPENDIX8A = item.Appendix8A,
                    APPENDIX8B = item.Appendix8B,
                    ACKNOWLEDGEMENT_CODE = item.Acknowledge_Code,
                    Ir8aType = item.IR8AType
                });
                // The key returned by the repository replaces the placeholder RecordId of 0.
                item.RecordId = recordId;
                AddIrasApiDetail(item, recordId);
            }
            return _IrasApiDtos;
        }
        /// <summary>
        /// Sends each stored record's JSON to the web API in turn and records the outcome on the
        /// DTO and in the repository, then returns the same list with statuses filled in. It throws
        /// before sending anything when the list is empty, the submission info is missing or the
        /// token is blank, and it throws mid-loop on an item without DocumentData, after earlier
        /// items have already been sent and updated.
        /// </summary>
        public List<IRASApiDto> UploadApexAsync(List<IRASApiDto> IRASApis)
        {
            if (IRASApis == null || IRASApis.Count == 0)
            {
                throw new ArgumentNullException(nameof(IRASApis), "IRASApis cannot be null or empty.");
            }
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo), "IrasSubmissionInfo cannot be null.");
            }
            if (string.IsNullOrEmpty(_IrasSubmissionInfo.token))
            {
                throw new ArgumentNullException(nameof(_ApexWebApiConfigService), "Apex Token cannot be null.");
            }
            if (_ApexWebApiConfigService == null)
            {
                throw new ArgumentNullException(nameof(_ApexWebApiConfigService), "ApexWebApiConfigService cannot be null.");
            }

            // Retrieve the config and assign the access token from IrasSubmissionInfo
            var config = _ApexWebApiConfigService.GetApexWebApiConfig();
            config.AccessToken = _IrasSubmissionInfo.token;

            // One client serves the whole loop, so every item is sent with the same config and
            // token.
            var apexApi = new ApexWebApi(config);
            foreach (var item in IRASApis)
            {
                if (item == null || string.IsNullOrEmpty(item.DocumentData))
                {
                    throw new ArgumentNullException(nameof(item), "IRAS API item or DocumentData cannot be null or empty.");
                }

                _progressCallback?.Invoke(99, $"Apex submission in progress. Record# {item.RecordId}", true);
                var acknowledge = "";
                var returnCode = "";
                // The JSON is cleaned again with the validateOnly and bypassWarning flags, and the
                // resulting text is both sent and saved back on the record.
                item.DocumentData = IrasUtils.StripNulls_JsonDocument(item.DocumentData, _IrasSubmissionInfo.validateOnly, _IrasSubmissionInfo.bypassWarning);
                var response = apexApi.CallApexWebApi(item.DocumentData);                
                if (response != null)
                {
                    // The acknowledgement code is taken only from a string at
                    // data.acknowledgementCode; in any other shape it stays empty.
                    using (var jsonDoc = JsonDocument.Parse(response))
                    {
                        if (jsonDoc.RootElement.TryGetProperty("data", out var dataElement) &&
                            dataElement.TryGetProperty("acknowledgementCode", out var ackCodeElement) &&
                            ackCodeElement.ValueKind == JsonValueKind.String)
                        {
                            acknowledge = ackCodeElement.GetString();
                        }
                    }
                    item.Acknowledge_Code = acknowledge;
                    // returnCode may arrive as a number or as a string, and both forms become the
                    // same text, for example 10 and "10" both give "10".
                    var elem = JsonDocument.Parse(response).RootElement;
                    var isReturnCode = elem.TryGetProperty("returnCode", out var returnCodeElement);
                    if (isReturnCode && returnCodeElement.ValueKind == JsonValueKind.Number)
                    {
                        elem = JsonDocument.Parse(response).RootElement;
                        elem = elem.GetProperty("returnCode");
                        returnCode = elem.GetInt32().ToString();
                    }
                    else if (isReturnCode && (returnCodeElement.ValueKind == JsonValueKind.String))
                    {
                        elem = JsonDocument.Parse(response).RootElement;
                        elem = elem.GetProperty("returnCode");
                        returnCode = elem.GetString();
                    }
                    // Only the codes "10" and "20" count as success; any other code, or a missing
                    // one, marks the record "F".
                    if ((returnCode?.ToString() == "10") || (returnCode?.ToString() == "20"))
                    {
                        item.IrasStatusCode = returnCode.ToString();
                        item.IrasMessage = response;
                        item.SubDate = DateTime.Now;
                        // A successful validation-only call gives "V" rather than "Y", so
                        // LoadApiSubmissionData still returns the record and it can be submitted
                        // later.
                        item.SubStatus = _IrasSubmissionInfo.validateOnly ? "V" : "Y";
                    }
                    else
                    {
                        item.IrasStatusCode = returnCode?.ToString();
                        item.IrasMessage = response;
                        item.SubDate = DateTime.Now;
                        item.SubStatus = "F";
                    }
                }
                else
                {
                    // A null response is recorded as status code "99" with SubStatus "F", and this
                    // also makes Build report failure.
                    item.IrasStatusCode = "99";
                    item.IrasMessage = "No response from Apex Web API";
                    item.SubDate = DateTime.Now;
                    item.SubStatus = "F";
                }
                // The whole header record is rewritten, including the cleaned DocumentData and the
                // acknowledgement code, keyed by the RecordId from CreateApiSubmissionData or from
                // the loaded record.
                _IrasRepositoryService.RepositoryIrasApi.UpdateAsync(new Entities.Model.IRASApi()
                {
                    RecordId = item.RecordId,
                    IrasStatusCode = item.IrasStatusCode,
                    IrasMessage = item.IrasMessage,
                    SubDate = item.SubDate,
                    SubStatus = item.SubStatus,
                    Total = item.Total,
                    Revision = _IrasSubmissionInfo.revision,
                    DocumentId = item.DocumentId,
                    SubmissionType = item.SubmissionType,
                    UserId = item.UserId,
                    EmployerTaxRefNumber = item.EmployerTaxRefNumber,
                    CompanyCode = item.CompanyCode,
                    Year = item.Year,
                    Batch = item.Batch,
                    DocumentData = item.DocumentData,
                    SUBMISSIONID = item.SubmissionId,
                    APPENDIX8A = item.Appendix8A,
                    APPENDIX8B = item.Appendix8B,
                    ACKNOWLEDGEMENT_CODE = item.Acknowledge_Code,
                    Ir8aType = item.IR8AType
                });
                // Only records accepted outside validation mode are stamped onto the employee
                // tables; "V" and "F" records leave them as they are.
                if (item.SubStatus.Alltrim() == "Y")
                {
                    var dtls = _IrasRepositoryService.RepositoryIRASApiDtl.GetsAsync<Entities.Model.IRASApiDtl>(new Entities.Model.IRASApiDtl()
                    {
                        RecordId = item.RecordId,
                    });
                    foreach (var dtl in dtls)
                    {
                        // Each employee on the record has their adjustment, Appendix 8B, Appendix
                        // 8A and refund rows stamped with this record's RecordId, submission date,
                        // type and revision, and a company code is used only when MCOVersion is
                        // set.
                        _IrasRepositoryService.RepositoryIR8AADJ.UpdateAsync(new IR8AADJ()
                        {
                            CompanyCode = _IrasSubmissionInfo.MCOVersion ? item.CompanyCode : "",
                            EmpCode = dtl.EmpCode,
                            IRYear = item.Year,
                            SubDate = item.SubDate,
                            BatchInd = item.SubmissionType,
                            Revision = item.Revision,
                            RecordId = item.RecordId,
                            Type = item.IR8AType
                        });
                        // int.Parse throws when Batch is not a plain integer; the batch ids made
                        // by GetBatches and GetAdditionalShareOption are numeric.
                        _IrasRepositoryService.RepositoryAppendix8B.UpdateAsync(new Entities.Model.Appd8b()
                        {
                            Revision = item.Revision,
                            SubmissionType = item.SubmissionType,
                            CompanyCode = _IrasSubmissionInfo.MCOVersion ? item.CompanyCode : "",
                            EmpNo = dtl.EmpCode,
                            Year = item.Year,
                            RECORDID = item.RecordId,
                            SUB_DATE = item.SubDate,
                            ShareType = "A_ESOP",
                            GrpId = int.Parse(item.Batch.Alltrim())
                        });
                        _IrasRepositoryService.RepositoryIRDX8A.UpdateAsync(new IRDX8A()
                        {
                            CompanyCode = _IrasSubmissionInfo.MCOVersion ? item.CompanyCode : "",
                            EmpCode = dtl.EmpCode,
                            Year = item.Year,
                            SUB_DATE = item.SubDate,
                            SubmissionType = item.SubmissionType,
                            Revision = item.Revision,
                            RECORDID = item.RecordId
                        });
                        _IrasRepositoryService.RepositoryIRRefund.UpdateAsync(new Irrefund()
                        {
                            CompanyCode = _IrasSubmissionInfo.MCOVersion ? item.CompanyCode : "",
                            EmpCode = dtl.EmpCode,
                            Year = item.Year,
                            SUB_DATE = item.SubDate,
                            SubmissionType = item.SubmissionType,
                            Revision = item.Revision,
                            RECORDID = item.RecordId
                        });
                    }
                }
            }
            return IRASApis;
        }
        /// <summary>
        /// Fills each regular batch from GetBatches with employee particulars and org and
        /// submission info, and keeps the list in _IrasDataBatches. Every employee is requested
        /// with GrpId 1 and the submission's own IR8A type.
        /// </summary>
        private List<IrasDataBatch> CreateDatas()
        {
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException("_IrasSubmissionInfo", "IrasSubmissionInfo cannot be null.");
            }
            if (_EmployeePersonalParticularService == null)
            {
                throw new ArgumentNullException("_EmployeePersonalParticularService", "EmployeePersonalParticularService cannot be null.");
            }
            // GetBatches leaves out employees found in _UploadedEmployees, so only employees not
            // yet uploaded are included.
            _IrasDataBatches = GetBatches();
            foreach (var item in _IrasDataBatches)
            {
                // The record counter and the progress base are set per batch, so the percentages
                // reach 100 once in every batch.
                var employeePersonalParticularId = 0;
                var totalCount = item.EmpNos.Count;
                var submission = new IRASSubmission();
                submission.EmployeePersonalParticulars = new List<employeePersonalParticular>();
                foreach (var emp in item.EmpNos)
                {
                    employeePersonalParticularId++;
                    var payload = new EmployeePersonalPayLoad()
                    {
                        MCOVERSION = _IrasSubmissionInfo.MCOVersion,
                        EmpNo = emp.EmpNo,
                        GrpId1 = 1,
                        GrpId2 = 1,
                        IR8AType = IrasUtils.Trim(_IrasSubmissionInfo.iR8AType),
                        RegistrationNumber = IrasUtils.Trim(_IrasSubmissionInfo.employerTaxRefNumber),
                        IRASYEAR = _IrasSubmissionInfo.incomeYear,
                        UID = IrasUtils.Trim(_IrasSubmissionInfo.uID),
                        RecordId = employeePersonalParticularId,
                        Document = IrasUtils.Trim(_IrasSubmissionInfo.submissionType),
                        Revision = _IrasSubmissionInfo.revision,
                        CompanyCode = _IrasSubmissionInfo.MCOVersion ? _IrasSubmissionInfo.CompanyCode : ""
                    };
 
                    // If an ir8a amount read below with .Value is null, an
                    // InvalidOperationException ends the run before any record is saved.
                    var employeePersonalParticular = _EmployeePersonalParticularService.EmployeePersonalParticular(payload);
                    emp.Id = employeePersonalParticular.idNumber;
                    emp.Salary = (double)employeePersonalParticular.ir8a.salary;
                    emp.bonus = (double)employeePersonalParticular.ir8a.bonus;
                    emp.grossCommission = (double)employeePersonalParticular.ir8a.grossCommission.Value;
                    emp.directorFees = (double)employeePersonalParticular.ir8a.directorFees.Value;
                    emp.cpfOrDesignatedFund = (double)employeePersonalParticular.ir8a.cpfOrDesignatedFund;
                    emp.compensationForLossOfOffice = (double)employeePersonalParticular.ir8a.compensationForLossOfOffice.Value;
                    emp.valueOfBenefitsInKind = (double)employeePersonalParticular.ir8a.valueOfBenefitsInKind.Value;
                    emp.donationsDeductedThroughSalaries = (double)employeePersonalParticular.ir8a.donationsDeductedThroughSalaries;
                    emp.contributionsToMosqueBuildingFund = (double)employeePersonalParticular.ir8a.contributionsToMosqueBuildingFund.Value;
                    emp.employerContributionToPensionOrProvidentFundOutsideSg = (double)employeePersonalParticular.ir8a.employerContributionToPensionOrProvidentFundOutsideSg.Value;
                    emp.excessOrVoluntaryCpfContributionByEmployer = (double)employeePersonalParticular.ir8a.excessOrVoluntaryCpfContributionByEmployer.Value;
                    emp.gainsAndProfitsFromSOGS101b = (double)employeePersonalParticular.ir8a.gainsAndProfitsFromSOGS101b.Value;
                    emp.gainsAndProfitsUnderS101g = (double)employeePersonalParticular.ir8a.gainsAndProfitsUnderS101g.Value;
                    emp.gratuityNoticePayExGratiaPayment = (double)employeePersonalParticular.ir8a.gratuityNoticePayExGratiaPayment.Value;
                    emp.lifeInsurancePremiumThroughSalaries = (double)employeePersonalParticular.ir8a.lifeInsurancePremiumThroughSalaries.Value;
                    emp.othersIncome = (double)employeePersonalParticular.ir8a.othersIncome.Value;
                    emp.allowances = (double)employeePersonalParticular.ir8a.allowances.Value;
                    emp.gratuityNoticePayExGratiaPayment = (double)employeePersonalParticular.ir8a.gratuityNoticePayExGratiaPayment.Value;
                    emp.valueOfBenefitsInKind = (double)employeePersonalParticular.ir8a.valueOfBenefitsInKind.Value;
                    emp.totalIncome = (double)employeePersonalParticular.ir8a.totalIncome;
                    emp.pensionRetirementBenefitsAccruedFrom1993 = (double)employeePersonalParticular.ir8a.pensionRetirementBenefitsAccruedFrom1993.Value;

                    submission.EmployeePersonalParticulars.Add(employeePersonalParticular);

                    // Uses the same per-batch percentage as the share-option path, for example
                    // employee 1 of 2000 gives 100 / 2000 = 0.
                    var progressBarValue = (employeePersonalParticularId * 100) / totalCount;
                    _progressCallback?.Invoke(progressBarValue, $"Preparing API data Employee# {emp.EmpNo}", true);
                }
                // Built only after the batch is complete, and this also replaces the shared
                // _OrgAndSubmissionInfo read by CreateApiSubmissionData.
                _OrgAndSubmissionInfo = _OrgAndSubmissionInfoService.Build(_IrasSubmissionInfo, submission);
                submission.OrgAndSubmissionInfo = _OrgAndSubmissionInfo;
                item.submission=submission;
            }
            return _IrasDataBatches;
        }

        /// <summary>
        /// Returns true only on an exact EmpNo match in _UploadedEmployees, and false while that
        /// list is null. Callers trim the code before asking.
        /// </summary>
        private bool EmployeeSubmmited(string empNo)
        {
            return _UploadedEmployees != null ? _UploadedEmployees.Exists(x => x.EmpNo == empNo) : false;
        }
        /// <summary>
        /// Runs one generation or upload cycle and returns the resulting DTOs. When initializeData
        /// is set, it deletes unsent records and rebuilds them without uploading. Otherwise it
        /// uploads the unsent records, creating them first when none exist, and reports pass or
        /// fail.
        /// </summary>
        public List<IRASApiDto> Build(IrasSubmissionInfo IrasSubmissionInfo, Action<int, string, bool> progressCallback)
        {
            _progressCallback = progressCallback;
            if (IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(IrasSubmissionInfo));
            }
            // MCOVersion is overwritten from the aggregate service, so whatever value the caller
            // set is not used; it decides whether a company code filters the queries.
            IrasSubmissionInfo.MCOVersion = _IrasRepositoryService.AggregrateService.GetMCOversion();
            _IrasSubmissionInfo = IrasSubmissionInfo;

            _IrasSubmissionInfo.revision = _IrasSubmissionInfo.revision;    
            // Trimming here happens in place on the caller's object, so the caller also sees the
            // trimmed values.
            _IrasSubmissionInfo.employerTaxRefNumber = _IrasSubmissionInfo.employerTaxRefNumber?.Trim();
            _IrasSubmissionInfo.uID = _IrasSubmissionInfo.uID?.Trim();
            _IrasSubmissionInfo.submissionType = _IrasSubmissionInfo.submissionType?.Trim();
            _IrasSubmissionInfo.iR8AType = _IrasSubmissionInfo.iR8AType?.Trim();

            if (_EmployeePersonalParticularService == null)
            {
                throw new ArgumentNullException(nameof(_EmployeePersonalParticularService));
            }
            // The config must reach OrgAndSubmissionInfoService before any batch is built, because
            // Build on that service runs per batch.
            if (_ApexWebApiConfigService != null)
            {
                ApiConfig = _ApexWebApiConfigService.GetApexWebApiConfig();
                _OrgAndSubmissionInfoService.SetConfig(ApiConfig);
            }
            // On this path nothing is uploaded; only the records are replaced and the outcome is
            // reported.
            if (_IrasSubmissionInfo.initializeData) 
            {
                // Deleting first stops unsent records from an earlier run from being duplicated by
                // the new dataset.
                DeleteApiSubmissionData();
                _IrasApiDtos = CreateIrasDataset();
                if (_IrasApiDtos.Count > 0)
                {
                    _progressCallback?.Invoke(100, $"Apex Data generated", true);
                }
                else
                {
                    _progressCallback?.Invoke(0, $"No Data generated", false);
                }
            }
            else
            {
                // When unsent records already exist, they are resent exactly as stored and nothing
                // is rebuilt from current payroll data.
                _IrasApiDtos = LoadApiSubmissionData();
                // If loading and creating both yield nothing, UploadApexAsync throws
                // ArgumentNullException for the empty list.
                if (_IrasApiDtos.Count == 0)
                {
                    _IrasApiDtos = CreateIrasDataset();
                }
                if (_IrasSubmissionInfo.validateOnly)
                {
                    _progressCallback?.Invoke(99, "Validation in progress....", true);
                }
                else
                {
                    _progressCallback?.Invoke(99, "Submission in progress....", true);
                }
                // The returned list is the same list with statuses filled in, which the check
                // below inspects.
                _IrasApiDtos = UploadApexAsync(_IrasApiDtos);
                // A single "F" record makes the whole run report failure, even when the other
                // records were accepted.
                if (_IrasApiDtos.Any(x => x.SubStatus.Trim() == "F"))
                {
                    if (_IrasSubmissionInfo.validateOnly)
                    {
                        _progressCallback?.Invoke(100, $"Validation failed", false);
                    }
                    else
                    {
                        _progressCallback?.Invoke(100, $"Submission failed", false);
                    }
                }
                else
                {
                    if (_IrasSubmissionInfo.validateOnly)
                    {
                        _progressCallback?.Invoke(100, $"Validation passed", true);
                    }
                    else
                    {
                        _progressCallback?.Invoke(100, $"Submission passed", true);
                    }
                }
            }
            return _IrasApiDtos;
        }
        /// <summary>
        /// Reads the IR8A records for the submission and groups the employees not yet uploaded into
        /// batches numbered from "1". A null result throws ArgumentException; an empty result
        /// returns an empty list.
        /// </summary>
        private List<IrasDataBatch> GetBatches()
        {
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo));
            }
            if (_IrasRepositoryService.RepositoryIR8AR == null)
            {
                throw new ArgumentNullException(nameof(_IrasRepositoryService.RepositoryIR8AR));
            }
            if (_IrasSubmissionInfo != null)
            {
                // This payload has no UID or employee filter, so all uploaded employees for the
                // year, tax reference, document, revision and type are loaded for the skip check.
                var empsPayload = new EmployeePersonalPayLoad()
                {
                    IRASYEAR = _IrasSubmissionInfo.incomeYear,
                    RegistrationNumber = IrasUtils.Trim(_IrasSubmissionInfo.employerTaxRefNumber),
                    CompanyCode = _IrasSubmissionInfo.MCOVersion ? _IrasSubmissionInfo.CompanyCode : "",
                    Document = IrasUtils.Trim(_IrasSubmissionInfo.submissionType),
                    Revision = _IrasSubmissionInfo.revision,
                    IR8AType = _IrasSubmissionInfo.iR8AType,
                };
                _UploadedEmployees = _IrasRepositoryService.AggregrateService.GetIrasApiEmpDataAsync(empsPayload);
            }
            var r8AParameter = new Ir8aParameter()
            {
                UID = _IrasSubmissionInfo.uID,
                IrasYear = _IrasSubmissionInfo.incomeYear,
                IR8AType = _IrasSubmissionInfo.iR8AType,
                Revision = _IrasSubmissionInfo.revision,
                Document = _IrasSubmissionInfo.submissionType,
                MCOVersion = _IrasSubmissionInfo.MCOVersion
            };
            // These IR8A records are filtered by UID rather than by employer tax reference.
            var ir8as = _IrasRepositoryService.RepositoryIR8AR.GetsAsync<Ir8aParameter>(r8AParameter);
            List<IrasDataBatch> ds = new List<IrasDataBatch>();
            if (ir8as != null)
            {
                int batchId = 1;
                int count = 0;
                var ds1 = new IrasDataBatch()
                {
                    BatchId = batchId.ToString(),
                    EmpNos = new List<EmpData>()
                };
               
                foreach (var item in ir8as)
                {
                    // Employees already uploaded are skipped before they are counted, so they take
                    // up no room in a batch.
                    if (EmployeeSubmmited(IrasUtils.Trim(item.EmpCode)))
                    {
                        continue;
                    }
                    count++;
                    // The first batch closes once it holds 2000 employees; the 2001st employee
                    // opens batch "2".
                    if (count > 2000)
                    {
                        ds.Add(ds1);
                        batchId++;
                        count = 0;
                        ds1 = new IrasDataBatch()
                        {
                            BatchId = batchId.ToString(),
                            EmpNos = new List<EmpData>()
                        };
                    }
                    ds1.EmpNos.Add(new EmpData
                    {
                        EmpNo = IrasUtils.Trim(item.EmpCode),
                        Id = ""
                    });
                }
                // The last batch is added only when it has at least one employee, so when every
                // employee is skipped the result is an empty list.
                if (ds1.EmpNos.Count > 0)
                {
                    ds.Add(ds1);
                }
            }
            else
            {
                // Thrown only when the repository returns null; an empty result does not reach
                // this line.
                throw new ArgumentException($"system is unable to locate the IR8A records! Year : {_IrasSubmissionInfo.incomeYear}");
            }
            return ds;
        }
    }
}
