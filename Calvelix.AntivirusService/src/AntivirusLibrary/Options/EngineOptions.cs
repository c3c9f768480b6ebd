/*
 * Immutable holder for the APC proxy string, fixed at construction.
 */
namespace Calvelix.AntivirusLibrary.Options {
    public class EngineOptions {

        public EngineOptions(string apcProxy) {
            this.ApcProxy = apcProxy;
        }

        public string ApcProxy { get; }
    }
}
