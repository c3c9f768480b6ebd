/*
 * Keeps the device id in a single DeviceInfo document under id 1.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DeviceInfo;
using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class DeviceInfoRepository : RepositoryBase<DeviceInfo>, IDeviceInfoRepository
    {
        private const string DeviceInfoCollection = "DeviceInfo";

        private const int ConstantId = 1;

        public DeviceInfoRepository(ILiteDatabase database)
            : base(database, DeviceInfoCollection)
        {
        }


        public async Task<DeviceInfo> GetDeviceInfo()
        {
            // Returns null until UpdateDeviceId has run once.
            return await Query(c => c.FindById(ConstantId));
        }

        public Task UpdateDeviceId(string deviceId)
        {
            // Returns the Execute task without awaiting it, so the caller gets the same completion
            // and failure. The upsert replaces the whole document with one that holds only this
            // device id.
            return Execute(c => c.Upsert(ConstantId, new DeviceInfo
            {
                DeviceId = deviceId
            }));
        }
    }
}
