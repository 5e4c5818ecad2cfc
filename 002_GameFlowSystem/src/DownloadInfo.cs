using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Detail of download info.
/// </summary>
public class DownloadInfoDetail
{
    public BundleInfo DownloadBundleInfo;
    public float DownloadSizeRatio = 1.0f;
}

public class DownloadInfo
{
    #region Private Properties

    private List<DownloadInfoDetail> _downloadInfo = new List<DownloadInfoDetail>();

    #endregion

    #region Public Properties

    public int Count
    {
        get
        {
            return _downloadInfo.Count;
        }
    }

    public List<DownloadInfoDetail> DownloadInfoDetails
    {
        get
        {
            return _downloadInfo;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Reset all download infos.
    /// </summary>
    public void Reset()
    {
        _downloadInfo.Clear();
    }

    /// <summary>
    /// It will add the detail info of bundle.
    /// </summary>
    /// <param name="bundleInfo">Info of the bundle to download.</param>
    public void Add(BundleInfo bundleInfo)
    {
        // Null bundles are ignored and do not change the ratios.
        if (bundleInfo == null)
        {
            return;
        }

        DownloadInfoDetail downloadInfoDetail = new DownloadInfoDetail();
        downloadInfoDetail.DownloadBundleInfo = bundleInfo;

        _downloadInfo.Add(downloadInfoDetail);

        CalculateSizeRatio();
    }

    /// <summary>
    /// Calculate the size ratio of each bundle.
    /// </summary>
    private void CalculateSizeRatio()
    {
        long totalSize = GetDownloadSize();

        for (int index = 0; index < _downloadInfo.Count; index++)
        {
            // Ratios are recomputed on every Add so they always sum to 1; example: sizes 30 and 70
            // give 0.3 and 0.7. Sizes not yet known (a total of zero) weigh the bundles equally.
            _downloadInfo[index].DownloadSizeRatio = totalSize > 0 ? (float)_downloadInfo[index].DownloadBundleInfo.RemoteSize / totalSize : 1f / _downloadInfo.Count;
        }
    }

    /// <summary>
    /// Get download progress.
    /// </summary>
    /// <returns>Progress between 0~1</returns>
    public float GetDownloadProgress()
    {
        if (_downloadInfo.Count == 0)
        {
            // An empty list counts as fully downloaded.
            return 1.0f;
        }

        float downloadProgress = 0;

        for (int index = 0; index < _downloadInfo.Count; index++)
        {
            // A weighted sum, so large bundles dominate progress; example: 0.5 of a 0.7 bundle
            // adds 0.35.
            downloadProgress += _downloadInfo[index].DownloadBundleInfo.DownloadProgress * _downloadInfo[index].DownloadSizeRatio;
        }

        // Too close instead of count the float error.
        if (downloadProgress > 0.99f)
        {
            // Any value above 0.99 is reported as 1, so the final percent jumps to complete.
            downloadProgress = 1.0f;
        }

        return downloadProgress;
    }

    /// <summary>
    /// Get all download size.
    /// </summary>
    /// <returns></returns>
    public long GetDownloadSize()
    {
        long size = 0;

        for (int index = 0; index < _downloadInfo.Count; index++)
        {
            // Sums remote sizes only, whatever is already stored locally.
            size += _downloadInfo[index].DownloadBundleInfo.RemoteSize;
        }
        
        return size;
    }

    /// <summary>
    /// Get the items of download file.
    /// </summary>
    /// <returns>The number of items</returns>
    public int GetDownloadCount()
    {
        return _downloadInfo.Count;
    }

    /// <summary>
    /// Get the ids of download file.
    /// </summary>
    /// <returns></returns>
    public List<string> GetDownloadIDs()
    {
        List<string> ids = new List<string>();

        for (int index = 0; index < _downloadInfo.Count; index++)
        {
            ids.Add(_downloadInfo[index].DownloadBundleInfo.ID);
        }

        return ids;
    }

    #endregion
}
