/*
 * Talks to a notification service over HTTP through the HttpClient it is given, which it also
 * passes to the base class. One GET fetches in-app messages for a user. Several POSTs report
 * delivery, open, close and click events, logins and user updates. Every call puts the API key in
 * the query string, and the GET also sends the user id and the requested count. All POSTs go
 * through one private helper. The helper hands the metadata to PostFromJsonEncodedContentAsync and
 * tells the caller only whether the status was successful, so callers never see response bodies.
 */
using Calvelix.API.Http;
using Calvelix.API.NotificationCenter.Models;

namespace Calvelix.API.NotificationCenter.Clients;

public class NotificationCenterApiClient : ApiClientBase, INotificationCenterClient
{
    private readonly HttpClient _client;
    
    public NotificationCenterApiClient(HttpClient client) : base(client)
    {
        _client = client;
    }
    
    public async Task<List<InAppNotification>?> GetInAppNotifications(string apiKey, string userId, 
        int numberOfNotificationsToFetch, CancellationToken cancellationToken = default(CancellationToken))
    {
        var response = await _client.GetAsync<InAppNotificationResponse>(
            $"/api/inApp/getMessages?api_key={apiKey}&userId={userId}&count={numberOfNotificationsToFetch}", 
            cancellationToken);
            
        // When the response has no inAppMessages list, this returns an empty list, not null, even
        // though the return type allows null.
        return response.InAppNotifications ?? new List<InAppNotification>();
    }

    public async Task<bool> PostInAppDeliveryEvent(string apiKey, InAppNotificationEventMetadata metadata, 
        CancellationToken cancellationToken = default(CancellationToken))
    {
        return await PostEvent($"/api/events/trackInAppDelivery?api_key={apiKey}", metadata, cancellationToken);
    }
    
    public async Task<bool> PostInAppOpenEvent(string apiKey, InAppNotificationEventMetadata metadata, 
        CancellationToken cancellationToken = default(CancellationToken))
    {
        return await PostEvent($"/api/events/trackInAppOpen?api_key={apiKey}", metadata, cancellationToken);
    }
    
    public async Task<bool> PostInAppCloseEvent(string apiKey, InAppNotificationEventMetadata metadata, 
        CancellationToken cancellationToken = default(CancellationToken))
    {
        return await PostEvent($"/api/events/trackInAppClose?api_key={apiKey}", metadata, cancellationToken);
    }
    
    public async Task<bool> PostInAppClickEvent(string apiKey, InAppNotificationEventMetadata metadata, 
        CancellationToken cancellationToken = default(CancellationToken))
    {
        return await PostEvent($"/api/events/trackInAppClick?api_key={apiKey}", metadata, cancellationToken);
    }
    
    public async Task<bool> PostLogInEvent(string apiKey, LogInEventMetadata metaData, 
        CancellationToken cancellationToken = default)
    {
        // Login events go to the general track endpoint, not to an endpoint of their own.
        return await PostEvent($"/api/events/track?api_key={apiKey}", metaData, cancellationToken);
    }
    
    public async Task<bool> PostUserUpdateEvent(string apiKey, UserUpdateEventMetadata metaData, 
        CancellationToken cancellationToken = default)
    {
        return await PostEvent($"/api/users/update?api_key={apiKey}", metaData, cancellationToken);
    }

    private async Task<bool> PostEvent<T>(string uri, T metadata, CancellationToken cancellationToken = default)
    {
        // The response is disposed once its status has been read, so only the boolean leaves this
        // method.
        using var response = await _client.PostFromJsonEncodedContentAsync(uri, metadata, cancellationToken);
        return response.IsSuccessStatusCode;
    }
}
