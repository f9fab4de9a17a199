global using FluentResults;
global using Volo.Abp.DependencyInjection;
global using Volo.Abp.Domain.Services;
