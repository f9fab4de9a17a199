/*
 * Carries the input for creating a service, changing one, linking body parts to one and filtering
 * the service list. The create args hold a full value for every field, and the update args hold
 * the same fields as nullable values. The body-part args name one service by id and code together
 * with the parts to add. The filtered-query args turn whichever filters were given into a list of
 * predicate expressions over ServiceEntity, which a query can then apply.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Melteria.Masterdata.Args.Shared;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Service;

namespace Melteria.Masterdata.Args.Service;

/// <summary>
/// Classification and BodyParts are declared nullable while ServiceGroup is not, so a new service
/// may be created without a classification or body parts.
/// </summary>
public class CreateServiceArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string HISCode { get; set; }
    public string Name { get; set; }
    public string SecondaryLanguageName { get; set; }
    public string Description { get; set; }
    public bool IsActive { get; set; }
    public bool IsExtra { get; set; }
    public int CheckAfter { get; set; }
    public double DefaultProcudureTime { get; set; }
    public string Preparation { get; set; }
    public string Warning { get; set; }
    public int ReportCount { get; set; }
    public bool RequiredPerformaingPhyscian { get; set; }
    public ValueObjectArgs? Classification { get; set; }
    public ValueObjectArgs ServiceGroup { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public ServiceTypeEnum ServiceType { get; set; }
    public string ERPCode { get; set; }
    public string TAXCode { get; set; }
    public bool SplitToRTAndLTWorkList { get; set; }
    public bool PortalService { get; set; }
    public GenderEnum ExamGender { get; set; }
    public bool RequireReportedReport { get; set; }
    public ReportStatusEnum? ReportLevel { get; set; }
    public bool RequireVerifiedReport { get; set; }
    public bool ShowOnWorklist { get; set; }
    public bool RequireLTRT { get; set; }
    public decimal DefaultReportingTime { get; set; }
    public List<ValueObjectArgs>? BodyParts { get; set; }
    public List<ValueObjectArgs>? Services { get; set; }
}

/// <summary>
/// A null member keeps the current value; a given list replaces the whole list.
/// </summary>
public class UpdateServiceArgs
{
    public string? Code { get; set; }
    public string? HISCode { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
    public bool? IsExtra { get; set; }
    public int? CheckAfter { get; set; }
    public double? DefaultProcudureTime { get; set; }
    public string? Preparation { get; set; }
    public string? Warning { get; set; }
    public int? ReportCount { get; set; }
    public bool? RequiredPerformaingPhyscian { get; set; }
    public ValueObjectArgs? Classification { get; set; }
    public ValueObjectArgs? ServiceGroup { get; set; }
    public bool? Taxable { get; set; }
    public bool? Discountable { get; set; }
    public bool? PreAuthorization { get; set; }
    public bool? Refundable { get; set; }
    public ServiceTypeEnum? ServiceType { get; set; }
    public string? ERPCode { get; set; }
    public string? TAXCode { get; set; }
    public bool? SplitToRTAndLTWorkList { get; set; }
    public bool? PortalService { get; set; }
    public GenderEnum? ExamGender { get; set; }
    public bool? RequireReportedReport { get; set; }
    public ReportStatusEnum? ReportLevel { get; set; }
    public bool? RequireVerifiedReport { get; set; }
    public bool? ShowOnWorklist { get; set; }
    public bool? RequireLTRT { get; set; }
    public decimal? DefaultReportingTime { get; set; }
    public List<ValueObjectArgs>? BodyParts { get; set; }
    public List<ValueObjectArgs>? Services { get; set; }
}

/// <summary>
/// Names the target service both by id and by code, and lists the body parts to add, each carrying
/// its own id, code and name.
/// </summary>
public class AddBodyPartsToServiceArgs
{
    public Guid ServiceId { get; set; }
    public string ServiceCode { get; set; }
    public List<ServiceBodyPartArgs> BodyParts { get; set; }
}

public class ServiceBodyPartArgs
{
    public Guid BodyPartId { get; set; }
    public string BodyPartCode { get; set; }
    public string BodyPartName { get; set; }
}

/// <summary>
/// Each filter applies only when given: code and name by case-insensitive substring, IsActive
/// exactly. Sorting is a dynamic order such as "Name desc".
/// </summary>
public class ServiceCreateFilteredQueryArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public bool? IsActive { get; set; }
    public string? Sorting { get; set; }

    /// <summary>
    /// Builds one predicate per filter that is set, so the result is empty when no filter is given
    /// and holds up to three predicates. Sorting is not turned into an expression here.
    /// </summary>
    public List<Expression<Func<ServiceEntity, bool>>> PrepareCreateServiceFilterExpressions()
    {
        var expressions = new List<Expression<Func<ServiceEntity, bool>>>();
        if (Code != null)
            expressions.Add(x => x.Code.Trim().ToLower().Contains(Code.Trim().ToLower()));
        if (Name != null)
            expressions.Add(x => x.Name.Trim().ToLower().Contains(Name.Trim().ToLower()));
        if (IsActive != null)
            expressions.Add(x => x.IsActive == IsActive);
        return expressions;
    }
}
