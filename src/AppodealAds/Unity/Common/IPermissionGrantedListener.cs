/*
 * Receives integer results for external-storage write and coarse-location permission requests.
 */
using System;

namespace AppodealAds.Unity.Common
{
    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(Int32 result);

        void accessCoarseLocationResponse(Int32 result);
    }
}
