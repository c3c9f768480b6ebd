/*
 * Lists the available CultureInfo values, reads and saves the current culture asynchronously, and
 * switches culture synchronously. CultureChanged hands a CultureInfo to subscribers, and an
 * Experiment can be supplied separately.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Domain.Settings.Languages
{
    public interface ICultureController
    {
        List<CultureInfo> GetAvailableCultures();

        Task<CultureInfo> GetCurrentCulture();

        Task SaveCurrentCulture(CultureInfo value);

        void ChangeCulture(CultureInfo culture);

        event EventHandler<CultureInfo> CultureChanged;

        void SetRemovedLanguagesExperiment(Experiment removedLanguages);
    }
}
