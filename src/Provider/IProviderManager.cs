using FluentResults;
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.Provider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// Domain service contract for providers, their addresses, documents, logs and additional info.
/// DeleteAsync and RemoveAdditionalInfoAsync return a plain Task with no result, so any failure
/// there can only surface as an exception. AddProviderDocument and RemoveProviderDocuments are
/// synchronous and only change the entity they return, so the caller still has to save it.
/// </summary>
public interface IProviderManager : IDomainService
{
    /// <summary>
    /// Get a provider
    /// </summary>
    /// <returns></returns>
    Task<Result<ProviderEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable provider object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<ProviderEntity>>> CreateFilteredQuery(ProviderCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of provider object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<ProviderEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new provider
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ProviderEntity>> CreateAsync(ProviderEntity entity);
    /// <summary>
    /// Update provider
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ProviderEntity>> UpdateAsync(ProviderEntity entity, UpdateProviderArgs args);

    /// <summary>
    /// Delete provider
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task DeleteAsync(ProviderEntity entity);
    /// <summary>
    /// Update provider address
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result> UpdateProviderAddressAsync(UpdateProviderAdressArgs args);
    /// <summary>
    /// Deactivate a provider
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ProviderEntity>> DeactivateProvider(ProviderEntity entity);

    /// <summary>
    /// Activate provider
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<ProviderEntity>> ActivateProvider(ProviderEntity entity);
    /// <summary>
    /// Get IQueryable ProviderLogValueObject objects for a specific provider id.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<IQueryable<ProviderLogValueObject>>> GetLogsListByProviderIdAsync(Guid id);
    /// <summary>
    /// Get document by provider id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<ProviderDocumentsArgs>> GetDocumentByProviderIdAsync(Guid id);
    /// <summary>
    /// Add provider document
    /// </summary>
    /// <param name="providerDocuments"></param>
    /// <returns></returns>
    Result<ProviderEntity> AddProviderDocument(ProviderEntity entity, List<ProviderDocumentValueObject> providerDocuments);
    /// <summary>
    /// Remove provider document
    /// </summary>
    /// <returns></returns>
    Result<ProviderEntity> RemoveProviderDocuments(ProviderEntity entity);
    /// <summary>
    /// Add additional info
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<ProviderEntity>> AddAdditionalInfoAsync(ProviderEntity entity, ProviderAdditionalInfoArgs args);
    /// <summary>
    /// Update additional info
    /// </summary>
    /// <param name="ProviderId"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result> UpdateAdditionalInfoAsync(Guid ProviderId, UpdateAdditionalInfoValueObjectArgs args);

    /// <summary>
    /// Remove additional info
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task RemoveAdditionalInfoAsync(ProviderEntity entity);

}
