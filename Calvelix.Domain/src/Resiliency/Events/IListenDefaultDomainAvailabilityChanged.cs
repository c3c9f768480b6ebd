namespace Calvelix.Domain.Resiliency.Events
{
    /// <summary>
    /// Contract for DefaultDomain change, useful for external observers.
    /// </summary>
    public interface IListenDefaultDomainAvailabilityChanged
    {
        /// <summary>
        /// DefaultDomainBlocked changed listener
        /// </summary>
        /// <param name="isDefaultDomainBlocked">Default domain block state.</param>
        void OnDefaultDomainAvailabilityChanged(bool isDefaultDomainBlocked);
    }
}
