/*
 * Declares the callback signature for HTTP downloads and the status codes passed as its first
 * argument.
 */
using UnityEngine;

namespace QualeZo
{
    public delegate void HttpDownloadCallback(HttpDownloadError eErrorCode, object data);

    public enum HttpDownloadError
    {
        HttpDownloadError_null = 0,
        HttpDownloadError_NetExp = 1,
        HttpDownloadError_Downloading = 2,
        HttpDownloadError_Completed = 3,
    }
}
