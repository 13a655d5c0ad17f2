/*
 * Builds IRAS payroll submission documents from IR8A and share option records, stores them as
 * submission rows with one detail row per employee, and uploads them through ApexWebApi. Build
 * must run first: it stores and trims the submission info in _IrasSubmissionInfo, which the other
 * steps read and which UploadApexAsync requires. When initializeData is true, Build deletes stored
 * rows not marked "Y" and regenerates them without uploading. Otherwise it reloads rows not marked
 * "Y", regenerates only when none exist, then uploads each row, saves the returned status and, on
 * "Y", stamps the row id and date onto four related tables. _UploadedEmployees is shared between
 * the batch builders and EmployeeSubmmited, so the standard flow must run before the share option
 * flow.
 */
using AisApi2.Infrastructure.Logging;
using Enterprise.PayrollApp.Common.Exceptions;
using Enterprise.PayrollApp.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Data;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Utils;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    /// <summary>
    /// Every helper reads shared instance fields that Build sets, so two Build calls running at
    /// once on one instance would overwrite each other's submission info, batches and DTO lists.
    /// </summary>
    public class IrasApiManager : IIrasApiManager
    {
        /// <summary>
        /// The same instance is handed to EmployeePersonalService and Ir8AService in the
        /// constructor. CreateDatas and CreateAdditionalShareOption read the messages it has
        /// collected and throw ValidationException when there are any.
        /// </summary>
        private ErrorMessageService<ErrorMessage> ErrorMessageService = new();
        private readonly EmployeePersonalParticularService _EmployeePersonalParticularService;
        /// <summary>
        /// Created in the constructor. Build loads ApiConfig only while this is non-null, and
        /// UploadApexAsync throws when it is null.
        /// </summary>
        private ApexWebApiConfigService? _ApexWebApiConfigService { get; set; }
        private readonly IrasRepositoryService _IrasRepositoryService;
        private readonly OrgAndSubmissionInfoService _OrgAndSubmissionInfoService;
        /// <summary>
        /// Set by Build from the caller's object, with its string fields trimmed in place. Every
        /// query filter and every new row takes its year, revision, tax reference, user id and
        /// company code from here.
        /// </summary>
        private IrasSubmissionInfo? _IrasSubmissionInfo;
        /// <summary>
        /// Rebuilt for each batch in CreateDatas and CreateAdditionalShareOption.
        /// CreateApiSubmissionData reads totalNumberIR8A from it, so each DTO created in one call
        /// gets the total of the last batch that was built.
        /// </summary>
        private orgAndSubmissionInfo? _OrgAndSubmissionInfo;
        private List<IrasDataBatch>? _IrasDataBatches;
        private List<IRASApiDto>? _IrasApiDtos;
        private IRASApiDto? _IrasApiDto;
        /// <summary>
        /// GetBatches fills this with employees already submitted in the current context, and
        /// GetAdditionalShareOption then replaces it with the share option employees.
        /// EmployeeSubmmited checks against whichever list was assigned last.
        /// </summary>
        private List<EmpData>? _UploadedEmployees;
        /// <summary>
        /// Loaded by Build from the submission token and passed to each ApexWebApi client that
        /// UploadApexAsync creates.
        /// </summary>
        public ApexWebApiConfig? ApiConfig { get; set; }
        private List<ErrorMessage>? _Errors { get; set; }

        /// <summary>
        /// Looks up companies by the trimmed registration number and returns their trimmed,
        /// non-empty company codes. Callers use it only when the submission names no company code,
        /// so the query results then cover every company under the employer tax reference.
        /// </summary>
        private async Task<List<string>> GetCompanyCodes(string EmployerTaxRefNumber)
        {
            // Needs a stored submission info that has a tax reference, even though the query
            // itself uses the parameter value.
            if (_IrasSubmissionInfo == null || string.IsNullOrEmpty(_IrasSubmissionInfo.employerTaxRefNumber))
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo), "IrasSubmissionInfo or EmployerTaxRefNumber cannot be null or empty.");
            }

            // Get company codes associated with the employee tax reference number
            var CompanyCodes = new List<string>();
            var Companies = await _IrasRepositoryService.RepositoryCompanies.GetsAsync(new Ir8aParameter()
            {
                RegistrationNumber = EmployerTaxRefNumber.Trim()
            });
                
            // An empty result stops the whole run with ArgumentException. This also happens in
            // UploadApexAsync after a row has already been marked "Y".
            if (Companies == null || Companies.ToList().Count == 0)
            {
                throw new ArgumentException($"No company codes found for EmployerTaxRefNumber: {EmployerTaxRefNumber}");
            }
            if(Companies != null)
            {
                foreach (var company in Companies)
                {
                    // Blank codes are dropped. Three companies, one with an empty code, give a
                    // list of two, and a list with no codes at all comes back empty instead of
                    // throwing.
                    if (!string.IsNullOrEmpty(company.CompanyCode))
                    {
                        CompanyCodes.Add(company.CompanyCode.Trim());
                    }
                }
            }
            return CompanyCodes;
        }

        /// <summary>
        /// Wires the services used to build each employee's particulars. The repository service is
        /// the single data source that every one of them shares.
        /// </summary>
        public IrasApiManager(IrasRepositoryService IrasRepositoryService)
        {
            _IrasRepositoryService = IrasRepositoryService;
            if(IrasRepositoryService == null)
            {
                throw new ArgumentNullException(nameof(IrasRepositoryService));
            }
            // Both services get the same repository service. Build later calls SetConfig on the
            // org info service with the loaded ApiConfig.
            _ApexWebApiConfigService = new(_IrasRepositoryService);
            _OrgAndSubmissionInfoService = new OrgAndSubmissionInfoService(IrasRepositoryService);

            // These two services receive the shared ErrorMessageService, which is how their
            // validation messages reach the checks after batch building.
            EmployeePersonalService employeePersonalService = new(IrasRepositoryService, ErrorMessageService);
            Appendix8AService appendix8AService = new(IrasRepositoryService);
            Appendix8BService appendix8BService = new(IrasRepositoryService);
            IRRefundService irRefundService = new(IrasRepositoryService);
            Ir8AService ir8AService = new(IrasRepositoryService, irRefundService, ErrorMessageService);

            // The composite that CreateDatas and CreateAdditionalShareOption call once per
            // employee to produce an employeePersonalParticular.
            _EmployeePersonalParticularService = new EmployeePersonalParticularService(employeePersonalService, appendix8BService, appendix8AService, ir8AService);
        }

        /// <summary>
        /// Reads stored submission rows that match the current year, type, tax reference, user,
        /// revision and company code, and maps each one not marked "Y" to a DTO. EmpDatas, SubDate
        /// and SubStatus are not copied into the DTOs. The list is also stored in _IrasApiDtos.
        /// </summary>
        private async Task<List<IRASApiDto>> LoadApiSubmissionData()
        {
            var irasApis = await _IrasRepositoryService.RepositoryIrasApi.GetsAsync(new IRASApi()
            {
                SubmissionType = _IrasSubmissionInfo?.submissionType,
                Year = _IrasSubmissionInfo?.incomeYear.ToString(),
                EmployerTaxRefNumber = _IrasSubmissionInfo?.employerTaxRefNumber,
                UserId = _IrasSubmissionInfo?.uID, // Assuming uID is the user ID
                Revision = _IrasSubmissionInfo?.revision,
                CompanyCode = _IrasSubmissionInfo?.companyCode
            });

            _IrasApiDtos = [];
            // Only load records that have not been submitted successfully
            foreach (var irasApi in irasApis)
            {
                // Rows with status "F", "V", "U" or any other value except "Y" are loaded, so a
                // later upload resends rows that failed, were only validated or were never sent.
                if (irasApi.SubStatus.Alltrim() != "Y")
                {
                    _IrasApiDtos.Add(new IRASApiDto()
                    {
                        Batch = irasApi.Batch,
                        Year = irasApi.Year,
                        EmployerTaxRefNumber = irasApi.EmployerTaxRefNumber,
                        UserId = irasApi.UserId,
                        DocumentData = irasApi.DocumentData,
                        DocumentId = irasApi.DocumentId,
                        Revision = irasApi.Revision,
                        SubmissionType = irasApi.SubmissionType,
                        IrasMessage = irasApi.IrasMessage,
                        IrasStatusCode = irasApi.IrasStatusCode,
                        RecordId = irasApi.RecordId,
                        Total = irasApi.Total,
                        Ir8aType = irasApi.Ir8aType
                    });
                }
            }
            return _IrasApiDtos;
        }

        /// <summary>
        /// Removes the stored rows not marked "Y" for the current context, together with their
        /// detail rows, so CreateIrasDataset can insert a fresh set. Rows marked "Y" stay.
        /// </summary>
        private async Task DeleteApiSubmissionData()
        {
            var irasApis = await _IrasRepositoryService.RepositoryIrasApi.GetsAsync(new IRASApi()
            {
                SubmissionType = _IrasSubmissionInfo?.submissionType.Alltrim(),
                Year = _IrasSubmissionInfo?.incomeYear.ToString(),
                EmployerTaxRefNumber = _IrasSubmissionInfo?.employerTaxRefNumber.Alltrim(),
                UserId = _IrasSubmissionInfo?.uID.Alltrim(), // Assuming uID is the user ID
                Revision = _IrasSubmissionInfo?.revision,
                CompanyCode = _IrasSubmissionInfo?.companyCode
            }) ?? new List<IRASApi>();

            // If companyCode is specified, also include records without a company code
            if (!string.IsNullOrEmpty(_IrasSubmissionInfo?.companyCode))
            {
                // Runs only when a company code is given. Its rows are appended to the first
                // query's results before deletion.
                var existingIRASApis = await _IrasRepositoryService.RepositoryIrasApi.GetsAsync(new IRASApi()
                {
                    SubmissionType = _IrasSubmissionInfo?.submissionType,
                    Year = _IrasSubmissionInfo?.incomeYear.ToString(),
                    EmployerTaxRefNumber = _IrasSubmissionInfo?.employerTaxRefNumber,
                    UserId = _IrasSubmissionInfo?.uID, // Assuming uID is the user ID
                    Revision = _IrasSubmissionInfo?.revision,
                    CompanyCode = null // No company code filter
                });
                if(existingIRASApis.Any())
                    irasApis = irasApis.Concat(existingIRASApis).ToList();
            }

            // Delete existing records and their detail records from the database
            foreach (var irasApi in irasApis)
            {
                // Only delete records if SubStatus is not "Y"
                if (irasApi.SubStatus.Alltrim() != "Y")
                {
                    // Detail rows are found by the header's RecordId and deleted one by one by
                    // AutoInc before the header goes. This order means no detail row is left
                    // pointing at a deleted header.
                    var irasApiDtls = await _IrasRepositoryService.RepositoryIRASApiDtl.GetsAsync(new IRASApiDtl()
                    {
                        RecordId = irasApi.RecordId
                    });

                    foreach (var irasApiDtl in irasApiDtls)
                    {
                        await _IrasRepositoryService.RepositoryIRASApiDtl.DeleteAsync(irasApiDtl.AutoInc);
                    }
                    await _IrasRepositoryService.RepositoryIrasApi.DeleteAsync(irasApi.RecordId);
                }
            } 
        }

        /// <summary>
        /// Serializes each batch's submission to JSON, removes nulls, wraps the text in a DTO with
        /// status "U", then inserts one header row per DTO and one detail row per employee. The
        /// inserted ids are written back so UploadApexAsync can update the same rows later.
        /// </summary>
        private async Task<List<IRASApiDto>> CreateApiSubmissionData(List<IrasDataBatch> irasDatas)
        {
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo));
            }
            // Indented JSON with property names from LowerCaseNamingPolicy. This is the text that
            // is stored in DocumentData and later sent.
            var jsonOptions = new JsonSerializerOptions
            {
                WriteIndented = true,
                PropertyNamingPolicy = new LowerCaseNamingPolicy()
            };
            _IrasApiDtos = [];
            foreach (var irasData in irasDatas)
            {
                DateTime utcDate = DateTime.UtcNow;
                // FindSystemTimeZoneById throws TimeZoneNotFoundException when the host does not
                // know this id. The converted time is stored as SubDate.
                TimeZoneInfo sgtZone = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                DateTime sgTime = TimeZoneInfo.ConvertTimeFromUtc(utcDate, sgtZone);
                string JsonString = JsonSerializer.Serialize(irasData.submission, jsonOptions);
                // Properties that serialized as null are removed from the JSON before it is
                // stored.
                JsonString = IrasUtils.StripNulls_JsonDocument(JsonString);
                // Ir8aType is "S" for batches whose DocumentType is "S", which only
                // GetAdditionalShareOption creates. Other batches take the submission's iR8AType.
                // RecordId 0 is a placeholder that the insert below replaces.
                this._IrasApiDto = new()
                {
                    Batch = irasData.BatchId,
                    EmpDatas = irasData.EmpNos,
                    EmployerTaxRefNumber = _IrasSubmissionInfo.employerTaxRefNumber,
                    DocumentData = JsonString,
                    LogId = 0,
                    Revision = _IrasSubmissionInfo.revision,
                    IrasStatusCode = "",
                    IrasMessage = "",
                    SubmissionType = _IrasSubmissionInfo.submissionType,
                    RecordId = 0,
                    Year = $"{_IrasSubmissionInfo.incomeYear}",
                    SubDate = sgTime,
                    SubStatus = "U",
                    Total = _OrgAndSubmissionInfo?.totalNumberIR8A ,
                    UserId = _IrasSubmissionInfo.uID,
                    DocumentId = "IRAS",
                    IsDirty = "F",
                    Ir8aType =  irasData.DocumentType.Alltrim() == "S" ? "S": _IrasSubmissionInfo.iR8AType,
                };
                _IrasApiDtos?.Add(_IrasApiDto);
            }

            // CreateIrasDataset passes only non-empty lists, so this fires only when an empty
            // batch list is passed in directly.
            if (_IrasApiDtos == null || _IrasApiDtos.Count == 0)
            {
                throw new InvalidOperationException("No IRAS API data to submit.");
            }

            foreach (var item in _IrasApiDtos)
            {
                // An empty batch stops the whole run, and the rows already inserted in this loop
                // stay in place. GetBatches leaves out a last batch that has no employees.
                if(item.EmpDatas == null || item.EmpDatas.Count == 0)
                {
                    throw new ArgumentException("No employee data found for the IRAS API submission.");
                }
                // AddAsync returns the new row id. A value of 0 or less throws, and the rows
                // inserted earlier in this loop stay in the table.
                int recordId = await _IrasRepositoryService.RepositoryIrasApi.AddAsync(new IRASApi()
                {
                    Batch = item.Batch,
                    Year = item.Year,
                    EmployerTaxRefNumber = item.EmployerTaxRefNumber,
                    UserId = item.UserId, // Assuming uID is the user ID
                    DocumentData = item.DocumentData,
                    DocumentId = item.DocumentId,
                    SubmissionType = item.SubmissionType,
                    IrasStatusCode = item.IrasStatusCode,
                    IrasMessage = item.IrasMessage,
                    SubDate = item.SubDate,
                    SubStatus = item.SubStatus,
                    Total = item.Total,
                    Revision = _IrasSubmissionInfo.revision,
                    Ir8aType = item.Ir8aType,
                    CompanyCode = _IrasSubmissionInfo.companyCode
                });

                if (recordId <= 0)
                {
                    throw new InvalidOperationException("Failed to create IRAS API record.");
                }
                // Needed later. UploadApexAsync updates the row by this id and reads the detail
                // rows back by it.
                item.RecordId = recordId;

                // Each employee's Id is the idNumber that CreateDatas or
                // CreateAdditionalShareOption copied from the built particulars.
                foreach (var empData in item.EmpDatas)
                {
                    await _IrasRepositoryService.RepositoryIRASApiDtl.AddAsync(new IRASApiDtl()
                    {
                        RecordId = recordId,
                        EmpCode = empData.EmpNo,
                        Id = empData.Id,
                        Active = "Y"
                    });
                }
            }
            return this._IrasApiDtos;
        }

        /// <summary>
        /// Sends each DTO's document to ApexWebApi one at a time and records the outcome on the DTO
        /// and its stored row. It returns the same list instance, with its items changed in place.
        /// It depends on Build having set the submission info and loaded ApiConfig.
        /// </summary>
        public async Task<List<IRASApiDto>> UploadApexAsync(List<IRASApiDto> IRASApis)
        {
            if (IRASApis == null || IRASApis.Count == 0)
            {
                throw new ArgumentNullException(nameof(IRASApis), "IRASApis cannot be null or empty.");
            }
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo), "IrasSubmissionInfo cannot be null.");
            }

            // Validate that the Apex token is present
            if (string.IsNullOrEmpty(_IrasSubmissionInfo.token))
            {
                throw new ArgumentNullException(nameof(_ApexWebApiConfigService), "Apex Token cannot be null.");
            }
            // Validate that the Apex web API configuration is available
            if (_ApexWebApiConfigService == null)
            {
                throw new ArgumentNullException(nameof(_ApexWebApiConfigService), "ApexWebApiConfigService cannot be null.");
            }

            IrasApiLog irasApiLog;
            // Items run in order. An exception on one item, such as a null item or a JSON parse
            // failure, ends the loop, and items already processed keep their updated rows.
            foreach (var item in IRASApis)
            {
                // Prepare log entry for each API submission
                irasApiLog = new IrasApiLog();
                // Get current Singapore time
                DateTime utcDate = DateTime.UtcNow;
                TimeZoneInfo sgtZone = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                DateTime sgTime = TimeZoneInfo.ConvertTimeFromUtc(utcDate, sgtZone);


                // Create Apex Web API client
                var ApexWebApi = new ApexWebApi(this.ApiConfig);

                if (item == null || string.IsNullOrEmpty(item.DocumentData))
                {
                    throw new ArgumentNullException(nameof(item), "IRAS API item or DocumentData cannot be null or empty.");
                }

                string ReturnCode = "";

                // Nulls are stripped again, this time with the validateOnly and bypassWarning
                // flags. The resulting text is what gets sent, logged and written back by the row
                // update below.
                item.DocumentData = IrasUtils.StripNulls_JsonDocument(item.DocumentData, 
                    _IrasSubmissionInfo.validateOnly, 
                    _IrasSubmissionInfo.bypassWarning);

                
                // Log start time
                irasApiLog.RunDateTime = System.DateTime.Now;
                // Call Apex Web API to upload the document data
                var (Response, HttpResponseStatuslocal) = await ApexWebApi.CallApexWebApi(item.DocumentData);
                // Log end time

                irasApiLog.CompleteDateTime = System.DateTime.Now;
                // Save the API log regardless of success or failure
                try
                {
                    // The log records the sent text, the raw response and the HTTP status. Its run
                    // times come from local DateTime.Now, while SubDate uses Singapore time.
                    irasApiLog.UserId = item.UserId ?? "";
                    irasApiLog.Argument = item.DocumentData;
                    irasApiLog.Msg = Response;
                    irasApiLog.Status = HttpResponseStatuslocal;
                    await _IrasRepositoryService.RepositoryIrasApiLog.AddAsync(irasApiLog);
                }
                catch (Exception)
                {
                    // Failure to save the log is not critical to the submission
                }
                // A numeric returnCode becomes its integer text, a string returnCode is used as it
                // is, and a missing one leaves ReturnCode as "". A response that is not valid JSON
                // makes JsonDocument.Parse throw before the row update.
                if (!string.IsNullOrEmpty(Response))
                {
                    // Check for apexResponse and extract returnCode
                    if (JsonDocument.Parse(Response).RootElement.TryGetProperty("returnCode", out var rcProp) &&
                        rcProp.ValueKind == JsonValueKind.Number)
                    {
                        ReturnCode = JsonDocument.Parse(Response).RootElement.GetProperty("returnCode").GetInt32().ToString();
                    }
                    else if (JsonDocument.Parse(Response).RootElement.TryGetProperty("returnCode", out rcProp) &&
                        rcProp.ValueKind == JsonValueKind.String)
                    {
                        ReturnCode = JsonDocument.Parse(Response).RootElement.GetProperty("returnCode").GetString();
                    }
                    // A returnCode of 10 or 20 sets status "V" when validateOnly is on and "Y"
                    // otherwise. {"returnCode":10} gives "Y". {"returnCode":"30"} or a response
                    // without returnCode gives "F", with the code or "" stored.
                    if (ReturnCode?.ToString() == "10" || ReturnCode?.ToString() == "20")
                    {
                        item.IrasStatusCode = ReturnCode.ToString();
                        item.IrasMessage = Response;
                        item.SubDate = sgTime;
                        item.SubStatus = _IrasSubmissionInfo.validateOnly ? "V" : "Y";
                    }
                    else
                    {
                        item.IrasStatusCode = ReturnCode?.ToString();
                        item.IrasMessage = Response;
                        item.SubDate = sgTime;
                        item.SubStatus = "F";
                    }
                }
                else
                {
                    // A null or empty response is marked "F" with code 99, so
                    // LoadApiSubmissionData picks the row up again on the next run.
                    item.IrasStatusCode = "99"; // Unknown error
                    item.IrasMessage = "No response from Apex Web API";
                    item.SubDate = sgTime;
                    item.SubStatus = "F";
                }
                // Update the IRAS API record in the database
                await _IrasRepositoryService.RepositoryIrasApi.UpdateAsync(new IRASApi()
                {
                    RecordId = item.RecordId,
                    IrasStatusCode = item.IrasStatusCode,
                    IrasMessage = item.IrasMessage,
                    SubDate = item.SubDate,
                    SubStatus = item.SubStatus,
                    Total = item.Total,
                    Revision = _IrasSubmissionInfo.revision,
                    // Set additional required properties to satisfy IRASApi supertype requirements
                    DocumentId = item.DocumentId,
                    SubmissionType = item.SubmissionType,
                    UserId = item.UserId,
                    EmployerTaxRefNumber = item.EmployerTaxRefNumber,
                    Year = item.Year,
                    Batch = item.Batch,
                    DocumentData = item.DocumentData,
                    Ir8aType = item.Ir8aType,
                    CompanyCode = _IrasSubmissionInfo.companyCode
                });

                // Update related records in other tables based on successful submission
                if ($"{item.SubStatus}".Alltrim() == "Y")
                {
                    // Get the detail records associated with the RecordId
                    var irasApiDtls = await _IrasRepositoryService.RepositoryIRASApiDtl.GetsAsync(new IRASApiDtl()
                    {
                        RecordId = item.RecordId
                    });

                    // Company codes are looked up again for each "Y" item when the submission has
                    // no company code of its own.
                    List<string> CompanyCodes;
                    if (string.IsNullOrEmpty(_IrasSubmissionInfo.companyCode))
                    {
                        // Get company codes associated with the employee tax reference number
                        CompanyCodes = await GetCompanyCodes(this._IrasSubmissionInfo.employerTaxRefNumber.Alltrim());
                    }
                    else
                    {
                        CompanyCodes = new List<string> { _IrasSubmissionInfo.companyCode };
                    }

                    // Update IDX8A records
                    foreach (var empData in irasApiDtls)
                    {
                        // Each detail employee is paired with each company code, and each pair
                        // gets four updates. Three employees and two codes give 6 pairs and 24
                        // update calls. The Appd8b GrpId is int.Parse of the batch id, which is
                        // numeric for batches from GetBatches ("1", "2") and from share option
                        // groups (GrpId.ToString()).
                        foreach (var CompanyCode in CompanyCodes)
                        {
                            // Update IDX8A record with RECORDID
                            await _IrasRepositoryService.RepositoryIRDX8A.UpdateAsync(new IRDX8A()
                            {
                                EmpCode = empData.EmpCode,
                                Year = item.Year,
                                SubmissionType = item.SubmissionType,
                                Revision = item.Revision,
                                RECORDID = item.RecordId,
                                SUB_DATE = item.SubDate,
                                CompanyCode = CompanyCode,
                            });

                            // Update APPD8B record with RECORDID
                            await _IrasRepositoryService.RepositoryAppendix8B.UpdateAsync(new Appd8b()
                            {
                                EmpNo = empData.EmpCode,
                                Year = item.Year,
                                RECORDID = item.RecordId,
                                SUB_DATE = item.SubDate,
                                GrpId = int.Parse($"{item.Batch}".Alltrim()),
                                SubmissionType = item.SubmissionType,
                                Revision = item.Revision,
                                CompanyCode = CompanyCode,
                            });

                            // Update IR8AADJ record with RECORDID
                            await _IrasRepositoryService.RepositoryIR8AADJ.UpdateAsync(new IR8AADJ()
                            {
                                EmpCode = empData.EmpCode,
                                IRYear = item.Year,
                                Revision = item.Revision,
                                BatchInd = item.SubmissionType,
                                CompanyCode = CompanyCode,
                                RecordId = item.RecordId,
                                SubDate = item.SubDate,
                            });

                            // Update IRREFUND record with RECORDID
                            await _IrasRepositoryService.RepositoryIRRefund.UpdateAsync(new Irrefund()
                            {
                                EmpCode = empData.EmpCode,
                                Year = item.Year,
                                Revision = item.Revision,
                                SubmissionType = item.SubmissionType,
                                RECORDID = item.RecordId,
                                SUB_DATE = item.SubDate,
                                CompanyCode = CompanyCode,
                            });
                        }
                    }
                }
            }
            // Returns the caller's list, with status, code, message and date set on every item.
            return IRASApis;
        }

        /// <summary>
        /// Fetches share option employees for the current context and given company codes, stores
        /// them in _UploadedEmployees, and makes one batch per GrpId with DocumentType "S".
        /// Employees with GrpIds 1, 1 and 3 give batch "1" with two employees and batch "3" with
        /// one.
        /// </summary>
        private async Task<List<IrasDataBatch>> GetAdditionalShareOption(List<string> CompanyCodes)
        {
            var ShareoptionBatches = new List<IrasDataBatch>();
            // Without submission info this returns an empty list and leaves _UploadedEmployees as
            // it was.
            if (_IrasSubmissionInfo != null)
            {
                var UploadedEmployees = await _IrasRepositoryService.AggregrateService.GetShareOptionAsync(new EmployeePersonalPayLoad
                {
                    IRASYEAR = _IrasSubmissionInfo.incomeYear,
                    RegistrationNumber = _IrasSubmissionInfo.employerTaxRefNumber.Alltrim(),
                    Document = _IrasSubmissionInfo.submissionType.Alltrim(),
                    Revision = _IrasSubmissionInfo.revision,
                    IR8AType = _IrasSubmissionInfo.iR8AType.Alltrim(),
                    UID = _IrasSubmissionInfo.uID.Alltrim(),
                    CompanyCodes = CompanyCodes
                });
                // Replaces the already-submitted list that GetBatches stored. CreateDatas has
                // already used that list by this point.
                _UploadedEmployees = UploadedEmployees;
                if (_UploadedEmployees.Any())
                {
                    var Groups = _UploadedEmployees.GroupBy(x => x.GrpId);
                    // Create one batch per group
                    foreach (var list in Groups.ToArray())
                    {
                        // Filters again by the group key, so each batch holds exactly that group's
                        // employees in their original order.
                        var empNos = _UploadedEmployees.Where(x => x.GrpId == list.Key).ToList();
                        var irasBatch = new IrasDataBatch()
                        {
                            BatchId = list.Key.ToString(),
                            EmpNos = empNos,
                            DocumentType = "S"
                        };
                        ShareoptionBatches.Add(irasBatch);
                    }
                }
            }
            return ShareoptionBatches;
        }

        /// <summary>
        /// Same pipeline as CreateDatas, but for share option batches. Each payload carries the
        /// employee's own GrpId and an IR8AType of "S", not the submission's type.
        /// </summary>
        private async Task<List<IrasDataBatch>> CreateAdditionalShareOption()
        {
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo), "IrasSubmissionInfo cannot be null.");
            }
            if (_EmployeePersonalParticularService == null)
            {
                throw new ArgumentNullException(nameof(_EmployeePersonalParticularService), "EmployeePersonalParticularService cannot be null.");
            }
            List<string> CompanyCodes;
            if(string.IsNullOrEmpty(_IrasSubmissionInfo.companyCode))
            {
                // Get company codes associated with the employee tax reference number
                CompanyCodes = await GetCompanyCodes(this._IrasSubmissionInfo.employerTaxRefNumber.Alltrim()); 
            }
            else
            {
                // A given company code is used alone, and no company lookup runs.
                CompanyCodes = [_IrasSubmissionInfo.companyCode];
            }
            var IrasDataBatches = await GetAdditionalShareOption(CompanyCodes);

            // Process the additional share option data
            foreach (var irasData in IrasDataBatches)
            {
                // Per-batch counter, so employees are numbered 1 to n within each batch and
                // restart at 1 in the next.
                int RecordId = 0;
                IRASSubmission irasSubmission = new();
                irasSubmission.EmployeePersonalParticulars = new List<employeePersonalParticular>();
                foreach (var empData in irasData.EmpNos)
                {
                    RecordId += 1;
                    var EmployeePersonalPayLoad = new EmployeePersonalPayLoad
                    {
                        GrpId1 = empData.GrpId,
                        GrpId2 = empData.GrpId,
                        EmpNo = empData.EmpNo?.Trim() ?? string.Empty,
                        IR8AType = "S",
                        RegistrationNumber = _IrasSubmissionInfo.employerTaxRefNumber.Alltrim(),
                        IRASYEAR = _IrasSubmissionInfo.incomeYear,
                        UID = _IrasSubmissionInfo.uID.Alltrim(),
                        RecordId = RecordId,
                        Document = _IrasSubmissionInfo.submissionType.Alltrim(),
                        Revision = _IrasSubmissionInfo.revision,
                        CompanyCodes = CompanyCodes,
                    };

                    // Fetch employee personal particulars for each employee in the batch
                    var employeePersonalParticular = await _EmployeePersonalParticularService.EmployeePersonalParticular(EmployeePersonalPayLoad);
                    // Assign the ID number from the employee data
                    empData.Id = employeePersonalParticular.idNumber;
                    // Add the employee personal particular to the submission
                    irasSubmission.EmployeePersonalParticulars.Add(employeePersonalParticular);
                }

                // Build organization and submission information
                _OrgAndSubmissionInfo = await _OrgAndSubmissionInfoService.Build(_IrasSubmissionInfo, irasSubmission);
                // Each batch gets org info built from its own list of particulars. The field keeps
                // only the last one built.
                irasSubmission.OrgAndSubmissionInfo = _OrgAndSubmissionInfo;

                // Assign the submission data to the document element
                irasData.submission = irasSubmission;
            }

            // Messages collected by the shared ErrorMessageService are checked only after every
            // batch is built. If any exist, all of them are thrown together in one
            // ValidationException.
            var ErrorList = this.ErrorMessageService.GetErrorMessages();
            if (ErrorList != null && ErrorList.ToList().Count > 0)
            {
                throw new ValidationException(ErrorList.ToList());
            }

            // Return the created list of IrasDataBatch objects
            return IrasDataBatches;
        }

        /// <summary>
        /// Standard flow. It resolves company codes, splits eligible IR8A employees into batches,
        /// builds each employee's particulars with group ids fixed at 1, and copies each idNumber
        /// into EmpData.Id so the detail rows can store it.
        /// </summary>
        private async Task<List<IrasDataBatch>> CreateDatas()
        {
            // Logs method entry and exit. Exit is logged before the error check, so a
            // ValidationException thrown below still follows an exit entry.
            AppLogger.LogMethodEntry(objClass: null);
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo), "IrasSubmissionInfo cannot be null.");
            }
            if (_EmployeePersonalParticularService == null)
            {
                throw new ArgumentNullException(nameof(_EmployeePersonalParticularService), "EmployeePersonalParticularService cannot be null.");
            }
            List<string> CompanyCodes;
            if (string.IsNullOrEmpty(_IrasSubmissionInfo.companyCode))
            {
                // Get company codes associated with the employee tax reference number
                CompanyCodes = await GetCompanyCodes(this._IrasSubmissionInfo.employerTaxRefNumber.Alltrim()); 
            }
            else
            {
                CompanyCodes = [_IrasSubmissionInfo.companyCode];
            }
            // GetBatches also sets _UploadedEmployees. The share option flow later replaces that
            // list.
            _IrasDataBatches = await GetBatches(CompanyCodes);

            // Process each batch of employee data
            foreach (var irasData in _IrasDataBatches)
            {
                int RecordId = 0;
                IRASSubmission irasSubmission = new();
                irasSubmission.EmployeePersonalParticulars = new List<employeePersonalParticular>();
                foreach (var empData in irasData.EmpNos)
                {
                    RecordId += 1;
                    var EmployeePersonalPayLoad = new EmployeePersonalPayLoad
                    {
                        GrpId1 = 1,
                        GrpId2 = 1,
                        EmpNo = empData.EmpNo.Alltrim(),
                        IR8AType = _IrasSubmissionInfo.iR8AType.Alltrim(),
                        RegistrationNumber = _IrasSubmissionInfo.employerTaxRefNumber.Alltrim(),
                        IRASYEAR = _IrasSubmissionInfo.incomeYear,
                        UID = _IrasSubmissionInfo.uID.Alltrim(),
                        RecordId = RecordId,
                        Document = _IrasSubmissionInfo.submissionType.Alltrim(),
                        Revision = _IrasSubmissionInfo.revision,
                        CompanyCodes = CompanyCodes,
                    };
                    // Fetch employee personal particulars for each employee in the batch
                    var employeePersonalParticular = await _EmployeePersonalParticularService.EmployeePersonalParticular(EmployeePersonalPayLoad);
                    // Assign the ID number from the employee data
                    empData.Id = employeePersonalParticular.idNumber;
                    // Add the employee personal particular to the submission
                    irasSubmission.EmployeePersonalParticulars.Add(employeePersonalParticular);
                }

                // Build organization and submission information
                _OrgAndSubmissionInfo = await _OrgAndSubmissionInfoService.Build(_IrasSubmissionInfo, irasSubmission);
                irasSubmission.OrgAndSubmissionInfo = _OrgAndSubmissionInfo;

                // Assign the submission data to the document element
                irasData.submission = irasSubmission;
            }
            AppLogger.LogMethodExit(objClass: null);

            // Checked after all batches are built, so one bad employee stops the run only after
            // every employee's particulars have been requested.
            var ErrorList = this.ErrorMessageService.GetErrorMessages();
            if (ErrorList != null && ErrorList.ToList().Count > 0)
            {
                throw new ValidationException(ErrorList.ToList());
            }

            // Return the created list of IrasDataBatch objects
            return _IrasDataBatches;
        }

        /// <summary>
        /// True when the last stored employee list holds an exact, case-sensitive EmpNo match. It
        /// is false when no list has been loaded yet.
        /// </summary>
        private bool EmployeeSubmmited(string empNo)
        {
            if (_UploadedEmployees == null)
            {
                return false; // No uploaded employees to check against
            }

            return _UploadedEmployees.Any(x => x.EmpNo == empNo);
        }

        /// <summary>
        /// Runs the standard flow first, then the share option flow, and inserts rows for each flow
        /// that yields batches. CreateApiSubmissionData replaces _IrasApiDtos on each call, so the
        /// results are gathered in allDtos. An exception in the share option flow leaves the
        /// standard rows already inserted.
        /// </summary>
        private async Task<List<IRASApiDto>> CreateIrasDataset()
        {
            var allDtos = new List<IRASApiDto>();
            // Create datasets for the standard IR8A flow
            var irasIR8ADatas = await CreateDatas();
            if (irasIR8ADatas.Count > 0)
            {
                var IrasIR8ADtos= await CreateApiSubmissionData(irasIR8ADatas);
                allDtos.AddRange(IrasIR8ADtos);
            }

            // Create datasets for the Share Option flow
            var irasShareOptionDatas = await CreateAdditionalShareOption();
            if (irasShareOptionDatas != null && irasShareOptionDatas.Count > 0)
            {
                var IrasShareOptionDtos = await CreateApiSubmissionData(irasShareOptionDatas);
                allDtos.AddRange(IrasShareOptionDtos);
            }
            return allDtos;
        }

        public async Task<List<IRASApiDto>> Build(IrasSubmissionInfo IrasSubmissionInfo)
        {
            if (IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(IrasSubmissionInfo));
            }
            // Keeps a reference to the caller's object, so the trims below also change the
            // caller's instance.
            this._IrasSubmissionInfo = IrasSubmissionInfo;

            // Trim all string properties in IrasSubmissionInfo
            _IrasSubmissionInfo.employerTaxRefNumber = _IrasSubmissionInfo.employerTaxRefNumber?.Trim();
            _IrasSubmissionInfo.uID = _IrasSubmissionInfo.uID?.Trim();
            _IrasSubmissionInfo.submissionType = _IrasSubmissionInfo.submissionType?.Trim();
            _IrasSubmissionInfo.iR8AType = _IrasSubmissionInfo.iR8AType?.Trim();
            _IrasSubmissionInfo.companyCode = _IrasSubmissionInfo.companyCode?.Trim();
            
            if (_EmployeePersonalParticularService == null)
            {
                throw new ArgumentNullException(nameof(_EmployeePersonalParticularService));
            }
            if(_ApexWebApiConfigService != null)
            {
                // The token selects the API configuration. The same config goes to the org info
                // service before any batch is built.
                this.ApiConfig = await _ApexWebApiConfigService.GetApexWebApiConfig(_IrasSubmissionInfo.token.Alltrim());
                _OrgAndSubmissionInfoService.SetConfig(this.ApiConfig);
            }

            // With initializeData true, rows are rebuilt but not uploaded. Otherwise pending rows
            // are reloaded, or created when there are none, and then uploaded.
            if (_IrasSubmissionInfo.initializeData == true)
            {
                // Delete existing API datasets related to the current submission context
                await DeleteApiSubmissionData();
                this._IrasApiDtos = await CreateIrasDataset();
            }
            else
            {
                // Load existing API datasets related to the current submission context
                this._IrasApiDtos = await LoadApiSubmissionData();
                // No pending rows means every stored row is "Y" or none exist, so a new dataset is
                // created. If both flows then yield nothing, the empty list reaches
                // UploadApexAsync, which throws ArgumentNullException.
                if (this._IrasApiDtos.Count == 0)
                {
                    this._IrasApiDtos = await CreateIrasDataset();
                }

                this._IrasApiDtos = await UploadApexAsync(this._IrasApiDtos);
            }

            foreach (var item in this._IrasApiDtos)
            {
                // Employee lists are cleared before returning, so callers get no per-employee
                // data. That data is stored in the detail rows.
                item.EmpDatas = [];
            }

            return this._IrasApiDtos;
        }

        /// <summary>
        /// Loads employees already submitted in this context, then walks the IR8A records. It skips
        /// those employees and fills batches of up to 2000, numbered from "1". The IR8A query
        /// filters by user id, year, type, revision and document. Company codes are used only in
        /// the already-submitted lookup.
        /// </summary>
        private async Task<List<IrasDataBatch>> GetBatches(List<string> companyCodes)
        {
			AppLogger.LogMethodEntry(objClass: null);
            if (_IrasSubmissionInfo == null)
            {
                throw new ArgumentNullException(nameof(_IrasSubmissionInfo));
            }
            if( _IrasRepositoryService.RepositoryIR8AR == null)
            {
                throw new ArgumentNullException(nameof(_IrasRepositoryService.RepositoryIR8AR));
            }
            // Get employees already submitted for the current context
            if (_IrasSubmissionInfo != null)
            {
                // The employees returned here become _UploadedEmployees, which EmployeeSubmmited
                // checks for each IR8A record below.
                var emps = await _IrasRepositoryService.AggregrateService.GetIrasApiEmpDataAsync(new EmployeePersonalPayLoad()
                {
                    IRASYEAR = _IrasSubmissionInfo.incomeYear,
                    RegistrationNumber = _IrasSubmissionInfo.employerTaxRefNumber.Alltrim(),
                    Document = _IrasSubmissionInfo.submissionType.Alltrim(),
                    Revision = _IrasSubmissionInfo.revision,
                    IR8AType = _IrasSubmissionInfo.iR8AType.Alltrim(),
                    CompanyCodes = companyCodes,
                });
                _UploadedEmployees = emps;

            }
            // Retrieve IR8A records based on search criteria
            var IR8ARs = await _IrasRepositoryService.RepositoryIR8AR.GetsAsync(new Ir8aParameter()
            {
                UID= _IrasSubmissionInfo?.uID.Alltrim(),
                IrasYear = _IrasSubmissionInfo?.incomeYear,
                IR8AType = _IrasSubmissionInfo?.iR8AType,
                Revision = _IrasSubmissionInfo?.revision,
                Document = _IrasSubmissionInfo?.submissionType,
            });

            var Batches = new List<IrasDataBatch>();

            // A null result throws below. An empty list produces no batches, so CreateIrasDataset
            // skips the standard insert.
            if (IR8ARs != null)
            {
                // ctr is the current batch number and bctr counts employees in it. With 4500
                // eligible employees, employee 2001 pushes bctr to 2001, batch "1" is closed with
                // 2000, and batch "2" starts at 1. The result is batches "1" and "2" with 2000
                // each and batch "3" with 500.
                int ctr = 1;
                int bctr = 0;
                var irasBatch = new IrasDataBatch()
                {
                    BatchId = $"{ctr}",
                    EmpNos = [],
                };
                // Group employee data into batches of 2000 for processing
                foreach (var empData in IR8ARs)
                {
                    // Check if the employee has already been submitted for the current context
                    if (EmployeeSubmmited(empData.EmpCode.Alltrim())) continue; // Skip if already submitted

                    // Group employee data into batches
                    bctr += 1;
                    // Create a batch with a maximum of 2000 employees
                    // Create a new batch if the current one exceeds 2000 employees
                    if (bctr > 2000)
                    {
                        Batches.Add(irasBatch);
                        ctr += 1;
                        bctr = 1;
                        irasBatch = new IrasDataBatch()
                        {
                            BatchId = $"{ctr}",
                            EmpNos = new List<EmpData>()
                        };
                    }
                    // Add employee data to the current batch
                    irasBatch.EmpNos.Add(new EmpData()
                    {
                        EmpNo = empData.EmpCode.Alltrim(),
                        Id = "",
                        CompanyCode= ""
                    });
                }
                // The last batch is added only when it holds employees; it is empty when every
                // employee was skipped or none were returned.
                if (irasBatch.EmpNos.Count > 0)
                    Batches.Add(irasBatch);
            }
            else
            {
                // Raised only when the repository returns null, not when it returns an empty list.
                throw new ArgumentException($"system is unable to locate the IR8A records! Year : {_IrasSubmissionInfo?.incomeYear}");
            }
            AppLogger.LogMethodExit(objClass: null);
            // Batch ids are consecutive numeric strings, which the Appd8b update in
            // UploadApexAsync parses back to an int.
            return Batches;
        }
    }
}
