/*
 * Compares a server-announced data version with the one saved in PlayerPrefs and, when they
 * differ, downloads the resource file over HTTP. Init must run before the other members, since it
 * sets the type, keys and path they use. SetEvent optionally supplies a progress callback. After a
 * successful download the file is written, DB-type resources are loaded into the database, and the
 * new version and MD5 hash are stored so the next check sees no change.
 */
using static Constants;

using Script.UI.MessageBox;
using Script.UI.Title;

using Sfs2X.Entities.Data;

using System;
using System.IO;

using UnityEngine;

public class DResourceVersion 
{
    public byte m_data_type;         
    public short data_version;       
    public byte  server_only;

    private Resource.E_DataType e_type;
    private string resKey;
    private string resHashKey;
    private LoadingSubProcessEvent onDownloadSubData;

    public DResourceVersion(ISFSObject obj)
    { 
        m_data_type = SFSObjectUtil.GetByte (obj, "1");           
        data_version = SFSObjectUtil.GetShort(obj, "2");          
        server_only = SFSObjectUtil.GetByte (obj, "3");          
    }

    public void SetEvent(LoadingSubProcessEvent onDownloadSubData)
    {
        this.onDownloadSubData = onDownloadSubData;
    }

    /// <summary>
    /// Returns true only for types that use the DB and are defined in the enum. The keys are set
    /// before either check, so they are filled even when false is returned.
    /// </summary>
    public bool Init()
    {
        e_type = Constants.ToEnum<Resource.E_DataType>(m_data_type);
        resKey = Resource.GetEnumResKey(e_type);
        resHashKey = Resource.GetEnumResHashKey(e_type);

        if (Resource.IsUseDB(e_type) == false)
            return false;

        if (Enum.IsDefined(typeof(Resource.E_DataType), e_type))
            return true;

        return false;
    }

    public bool isChangeResource()
    {
        // A missing key reads as -1, so a resource that was never downloaded counts as changed.
        int prefsVersion = PlayerPrefs.GetInt(resKey, -1);
        Log("리소스 버전 : ", resKey, ", 리소스 명 : ", e_type, ", 클라 값 : ", prefsVersion, ", 서버 값 : ", data_version);

        return prefsVersion != data_version;
    }
    
    private string resPath
    {
        get { return Resource.GetEnumResPath(e_type); }
    }

    private string getDownLoadURL(string ip, string downloadPort)
    {
        if (Resource.IsUseDB(e_type))
            return "http://" + ip + ":" + downloadPort + "/resources/" + e_type + "DB_" + data_version;

        return "http://" + ip + ":" + downloadPort + "/resources/" + e_type + "_" + data_version;
    }

    /// <summary>
    /// 실제 다운로드 해주는 부분.
    /// </summary>
    public System.Collections.IEnumerator DownloadRes(string ip, string downloadPort)
    {
        bool loop = true;
        bool isRetry = false;
        string tempUrl;

        while (loop)
        {
            tempUrl = getDownLoadURL(ip, downloadPort);

            Log("tempURL = ", tempUrl);

            using (WWW www = new WWW(tempUrl))
            {
                // Reports progress to the callback every frame while the request is running.
                while (www.isDone == false)
                {
                    if (onDownloadSubData != null)
                        onDownloadSubData(E_ProcessType.DownloadData, www.progress);

                    yield return null;
                }

                if (string.IsNullOrEmpty(www.error) == false)
                {
                    // On error, this waits until the OK box is closed, because its callback clears
                    // isRetry. The continue then leaves the using block, disposing this request,
                    // and the loop retries with a new one.
                    isRetry = true;
                    void Temp() { isRetry = false; }
                    MessageBoxUIManager.ShowOK(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A129) + "\n" + www.error, Temp);
                    LogError("error: ", www.error, "\n", tempUrl);
                    
                    while(isRetry)
                        yield return null;

                    continue;
                }

                // Cleared before writing, so a successful download ends the loop after this pass.
                loop = false;

                // FileMode.Create overwrites any existing file at the resource path.
                using (FileStream stream = new FileStream(resPath, FileMode.Create))
                {
                    using (BinaryWriter bw = new BinaryWriter(stream))
                        bw.Write(www.bytes);
                }

                if (Resource.IsUseDB(e_type))
                {
                    Log(e_type);
                    Assets.common.DSDatabase.ResourceToDB(e_type.ToString(), resPath, Resource.GetDBPath(e_type));
                }

                // The version is saved only after the file is written, so a write that throws
                // leaves the old version in place and the next check reports a change again.
                PlayerPrefs.SetInt   (resKey,    data_version        );
                PlayerPrefs.SetString(resHashKey, MD5HAshCompare.GetHash(www.bytes));
                Log(e_type, " hash: " , MD5HAshCompare.GetHash(www.bytes));
            }

            yield return null;
        }
    }
}
