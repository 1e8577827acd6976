/*
 * Keeps a process-wide map from touch id to the drawer holding it, shared by every drawer and read
 * by the menu. A drawer locks an id before painting and releases it when its stroke ends. A
 * contested id goes to whichever drawer sits earlier in the target painting's PaintingDrawers
 * list.
 */
using System;
using System.Collections.Generic;

namespace ZenvoRix
{
    public static class PaintingDrawerManager
    {
        private static Dictionary<int, PaintingDrawer> lockedIds = new Dictionary<int, PaintingDrawer>();
        public static Dictionary<int, PaintingDrawer> LockedIds { get { return lockedIds; } }

        public static bool HasLockedId(int id, PaintingDrawer locker)
        {
            return lockedIds.ContainsKey(id) && lockedIds[id] == locker;
        }
        public static bool IsLockedId(int id)
        {
            // A drawer destroyed while holding an id (its scene was left mid-stroke) holds it no more.
            return lockedIds.ContainsKey(id) && lockedIds[id] != null;
        }
        public static bool TryLockId(int id, PaintingDrawer locker, Painting target)
        {
            // The new drawer takes over only when its index is lower than the holder's; equal
            // indices, including the holder asking again, return false.
            if (IsLockedId(id))
            {
                int indexLocked = target.PaintingDrawers.IndexOf(locker);
                int indexTaken = target.PaintingDrawers.IndexOf(lockedIds[id]);
                if (indexLocked < indexTaken)
                {
                    lockedIds[id] = locker;
                    return true;
                }
                return false;
            }
            lockedIds[id] = locker;
            return true;
        }
        public static void TryUnlockId(int id, PaintingDrawer locker)
        {
            if (HasLockedId(id, locker))
            {
                lockedIds.Remove(id);
            }
        }
    }
}
