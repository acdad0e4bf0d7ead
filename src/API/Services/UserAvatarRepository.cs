/*
 * Caches per-user avatar view models and profile pictures by email address in concurrent
 * dictionaries. GetAvatar hands out one cached view model per address, and GetProfilePicture
 * fetches photo bytes through the graph service, keeping each result, a missing photo included,
 * for two days.
 */
using GarreRex.API.Services.Interfaces;
using GarreRex.API.Services.Model;
using GarreRex.APP.DataModels.Users;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;

namespace GarreRex.API.Services
{
    public class UserAvatarRepository
    {
        private readonly IMsGraphService _msGraphService;

        private readonly ConcurrentDictionary<string, AvatarViewModel> _avatarCache = new();

        private readonly ConcurrentDictionary<string, PictureInfo> _pictureCache = new();

        public UserAvatarRepository(IMsGraphService msGraphService)
        {
            _msGraphService = msGraphService;
        }

        /// <summary>
        /// user.Mail must not be null, since ConcurrentDictionary rejects null keys with an
        /// ArgumentNullException.
        /// </summary>
        public AvatarViewModel GetAvatar(UserAppInfoItem user)
        {
            if (_avatarCache.TryGetValue(user.Mail, out AvatarViewModel avatar))
            {
                return avatar;
            }

            avatar = new AvatarViewModel(this, user);
            _avatarCache.AddOrUpdate(user.Mail, avatar, (_, _) => avatar);
            return avatar;
        }

        public async Task<byte[]> GetProfilePicture(string userEmail)
        {
            // Null or empty addresses return null with no lookup and no cache entry.
            if (string.IsNullOrEmpty(userEmail))
            {
                return null;
            }

            // An entry counts only until its CachedTo time; an expired one falls through to a
            // fresh fetch that overwrites it.
            if (_pictureCache.TryGetValue(userEmail, out PictureInfo pictureInfo) && DateTime.UtcNow < pictureInfo.CachedTo)
            {
                return pictureInfo.PictureData;
            }

            try
            {
                using var profilePhotoStream = await _msGraphService.GetProfilePhoto(userEmail);
                if (profilePhotoStream == null) return null;
                byte[] pictureData = StreamToByteArray(profilePhotoStream);

                var newPictureInfo = new PictureInfo { PictureData = pictureData, CachedTo = DateTime.UtcNow.AddDays(2) };
                _pictureCache.AddOrUpdate(userEmail, newPictureInfo, (_, _) => newPictureInfo);
                return pictureData;
            }
            catch (FileNotFoundException ex) 
            {
                // A missing photo is cached as null for two days, so later calls return null from
                // the cache without a request; other exceptions are not cached and retry next
                // time.
                var newPictureInfo = new PictureInfo { PictureData = null, CachedTo = DateTime.UtcNow.AddDays(2) };
                _pictureCache.AddOrUpdate(userEmail, newPictureInfo, (_, _) => newPictureInfo);
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private byte[] StreamToByteArray(Stream stream)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
