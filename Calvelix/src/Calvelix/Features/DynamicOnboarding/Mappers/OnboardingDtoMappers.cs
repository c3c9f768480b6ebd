/*
 * Converts onboarding API DTOs into domain entities and turns a task back into the DTO that
 * reports its completion. Products are mapped together with their tasks, and each task is stamped
 * with its product's Id so it can later be reported as a pair of product Id and task Id. The Day1
 * variant also turns product names into display names and flags products whose iteration is 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.API.Models.Onboarding;
using Newtonsoft.Json;

namespace Calvelix.Features.DynamicOnboarding.Mappers;

public static class OnboardingDtoMappers
{
    /// <summary>
    /// Return onboarding product with tasks
    /// </summary>
    public static OnboardingProduct ToEntity(this OnboardingProductDto productDto) => new OnboardingProduct
    {
        Id = productDto.Id,
        Name = productDto.Product,
        CanBeClosed = productDto.Closable,
        ShouldBeShown = productDto.Showable,
        KnowledgeLevel = productDto.KnowledgeLevel,
        UseCase = productDto.UseCase,
        Tasks = productDto.Tasks.Select(a => a.ToEntity(productDto.Id)).ToList(),
    };

    /// <summary>
    /// Return onboarding product with tasks
    /// </summary>
    public static OnboardingProduct ToEntityDay1(this OnboardingProductDto productDto) => new OnboardingProduct
    {
        Id = productDto.Id,
        Name = ToProductName(productDto.Product),
        CanBeClosed = productDto.Closable,
        ShouldBeShown = productDto.Showable,
        KnowledgeLevel = productDto.KnowledgeLevel,
        UseCase = productDto.UseCase,
        Tasks = productDto.Tasks.Select(a => a.ToEntity(productDto.Id)).ToList(),
        IsDay1Onboarding = productDto.Iteration == 1,
    };

    /// <summary>
    /// Map additional product name's to UI necessary names
    /// </summary>
    private static string ToProductName(string productName)
    {
        // Matching ignores case, so "Vpn" and "VPN" both give "VPN" and "altid" gives "Alternative
        // ID". Unknown names pass through unchanged, and a null name throws here.
        return productName.ToLower(CultureInfo.InvariantCulture) switch
        {
            "vpn" => "VPN",
            "antivirus" => "Antivirus",
            "alert" => "Alert",
            "altid" => "Alternative ID",
            "search" => "Search",
            _ => productName
        };
    }

    public static OnboardingTask ToEntity(this OnboardingTaskDto taskDto, Guid productId)
    {
        var onboardingTask = new OnboardingTask
        {
            Id = taskDto.Id, 
            Name = taskDto.Task,
            IsMainTask = taskDto.MainTask,
            ProductId = productId,
        };

        // Completed tasks are marked through the entity's Complete method. Incomplete tasks keep
        // the state they had when constructed.
        if (taskDto.Completed)
        {
            onboardingTask.Complete();
        }

        return onboardingTask;
    }

    /// <summary>
    /// Writes the config as compact JSON text with no indentation, or leaves Json null when the DTO
    /// has no config.
    /// </summary>
    public static OnboardingTaskConfig ToEntity(this OnboardingTaskDto taskDto) => new OnboardingTaskConfig
    {
        Name = taskDto.Task,
        Json = taskDto.Config?.ToString(Formatting.None)
    };

    public static CompleteOnboardingTaskDto ToDto(this OnboardingTask entity) => new CompleteOnboardingTaskDto(entity.ProductId, entity.Id);

    /// <summary>
    /// Wraps one task as a single-item list for callers that send completions as a list.
    /// </summary>
    public static List<CompleteOnboardingTaskDto> ToDtoList(this OnboardingTask entity) => new List<CompleteOnboardingTaskDto> { entity.ToDto() };
}
