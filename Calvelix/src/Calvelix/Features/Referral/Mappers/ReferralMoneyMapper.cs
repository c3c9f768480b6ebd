/*
 * Converts an API cash amount, an integer string, to a decimal scaled by the currency's fraction
 * digits. An amount that does not parse logs an error and gives zero.
 */
using System;
using NLog;
using ApiModel = Calvelix.API.Models;

namespace Calvelix.Features.Referral.Mappers;

public static class ReferralMoneyMapper
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public static decimal ToDecimal(this ApiModel::Cash data)
    {
        if (!int.TryParse(data.Amount, out var number))
        {
            _logger.Error("Failed to parse cash amount: " + data.Amount);
            return decimal.Zero;
        }

        // E.g. Amount "1999" with 2 fraction digits gives 1999 / 100 = 19.99.
        return number / (decimal)Math.Pow(10, data.Currency.FractionDigits);
    }
}
