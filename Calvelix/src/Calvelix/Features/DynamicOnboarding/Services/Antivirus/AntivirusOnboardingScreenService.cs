/*
 * Builds the ordered list of onboarding screens for the antivirus product. Each screen pairs a
 * view model type with the product id, and one screen also carries a task. GetScreens always
 * starts with a description screen. If the compatibility checker rejects the machine, it adds a
 * not-supported screen and stops. Otherwise it adds an other-products-detected screen when the
 * products provider reports any antivirus products, then the protection-configuration screen and
 * the completion screen. The only state is the two injected dependencies, so repeated calls
 * rebuild the list from scratch.
 */
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

namespace Calvelix.Features.DynamicOnboarding.Services.Antivirus
{
    public class AntivirusOnboardingScreenService : IProductOnboardingScreenService
    {
        private readonly IAntivirusProductsProvider _antivirusProductsProvider;
        private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;

        public AntivirusOnboardingScreenService(IAntivirusProductsProvider antivirusProductsProvider, IAntivirusCompatibilityChecker antivirusCompatibilityChecker)
        {
            _antivirusProductsProvider = antivirusProductsProvider;
            _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
        }
        
        /// <summary>
        /// The comparison is an exact, case-sensitive string match, so a product named "antivirus"
        /// would not select this service.
        /// </summary>
        public bool IsProductOnboarding(OnboardingProduct onboarding)
        {
            return onboarding.Name == "Antivirus";
        }
        
        /// <summary>
        /// Worked cases: a compatible machine with one other product found gives four screens
        /// (description, other products detected, manage protections, complete). A compatible
        /// machine with none found gives three screens. An incompatible machine gives two screens
        /// (description, not supported).
        /// </summary>
        public List<OnboardingScreen> GetScreens(OnboardingProduct onboardingProduct)
        {
            List<OnboardingScreen> screens = CreateInitialAntivirusScreens(onboardingProduct.Id);

            // The early return means incompatible machines never query the products provider and
            // never reach the configuration or completion screens.
            if (!IsAntivirusSupported())
            {
                screens.Add(CreateAntivirusNotSupportedScreens(onboardingProduct.Id));
                return screens;
            }
            
            if (ContainsOtherAntivirusProducts())
            {
                screens.Add(CreateOtherAntivirusDetectedScreens(onboardingProduct.Id));
            }
            
            // The configuration screen must come before the completion screen, because the list
            // order is the order in which the screens are shown.
            screens.Add(CreateAntivirusConfigureProtectionsScreen(onboardingProduct, onboardingProduct.Id));
            screens.Add(CreateAntivirusOnboardingCompletedScreen(onboardingProduct.Id));

            return screens;
        }
        
        public Task InitializeContext()
        {
            return Task.CompletedTask;
        }
        
        private bool IsAntivirusSupported()
        {
            return _antivirusCompatibilityChecker.IsAntivirusCompatible();
        }
        
        private bool ContainsOtherAntivirusProducts()
        {
            // True as soon as at least one product is reported; Any stops enumerating at the first
            // element.
            return _antivirusProductsProvider.GetAntivirusProducts().Any();
        }

        /// <summary>
        /// Returns a mutable list because GetScreens appends the remaining screens to it.
        /// </summary>
        private static List<OnboardingScreen> CreateInitialAntivirusScreens(Guid productId)
        {
            return
            [
                CreateAntivirusDescriptionScreen(productId),
            ];
        }
        
        private static OnboardingScreen CreateOtherAntivirusDetectedScreens(Guid productId)
        {
            return new OnboardingScreen(typeof(AntivirusOtherProductsDetectedViewModel), productId);
        }
        
        private static OnboardingScreen CreateAntivirusNotSupportedScreens(Guid productId)
        {
            return new OnboardingScreen(typeof(AntivirusNotSupportedViewModel), productId);
        }
        
        private static OnboardingScreen CreateAntivirusDescriptionScreen(Guid productId)
        {
            return new OnboardingScreen(typeof(AntivirusDescriptionViewModel), productId);
        }
        
        private static OnboardingScreen CreateAntivirusConfigureProtectionsScreen(OnboardingProduct product, Guid productId)
        {
            // The screen is tied to the product's first task named exactly "avConfiguration"; when
            // no task has that name, FirstOrDefault yields null and that null is passed into the
            // screen.
            OnboardingTask task = product.Tasks.FirstOrDefault(t => t.Name == "avConfiguration");
            return new OnboardingScreen(typeof(AntivirusManageProtectionsViewModel), task, productId);
        }
        
        private static OnboardingScreen CreateAntivirusOnboardingCompletedScreen(Guid productId)
        {
            return new OnboardingScreen(typeof(AntivirusCompleteViewModel), productId);
        }
    }
}
