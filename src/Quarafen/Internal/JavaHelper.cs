using UnityEngine;
using System.IO;

namespace Quarafen.Internal
{
    public class JavaHelper
    {
        /// <summary>
        /// Sets a MediaPlayer's data source. It tries the plain path on older platforms, a Uri with
        /// a context otherwise, and a file descriptor if those steps throw; it throws if that fails too.
        /// </summary>
        public static void SetMediaSource(AndroidJavaObject context, AndroidJavaObject mediaPlayer, string mediaPath){
            AndroidJavaObject filePath = new AndroidJavaObject("java.lang.String", mediaPath);
            // Content URIs are first turned into a file path through MediaStore; on failure the
            // original string is kept.
            if(mediaPath.StartsWith("content://"))
            {    
                try {
                    AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                    AndroidJavaObject uriPath = uriClass.CallStatic<AndroidJavaObject>("parse", filePath);
                    filePath = getMediaPathFromContentUri(context, uriPath);
                } catch (System.Exception e){
                    QuarafenLogger.LogInternalError(string.Format("[JavaHelper] Error Setting Uri from Content Path :{0}", e.Message));
                }
            }
            try {
                AndroidJavaClass versionClass       = new AndroidJavaClass("android.os.Build$VERSION");
                AndroidJavaClass versionCodesClass  = new AndroidJavaClass("android.os.Build$VERSION_CODES");
                
                int sdkInt              = versionClass.GetStatic<int>("SDK_INT");
                int honeyCombSdkInt     = versionCodesClass.GetStatic<int>("HONEYCOMB");
                
                if(sdkInt < honeyCombSdkInt) {
                    try {
                        setMediaPlayerDataSourcePreHoneyComb(mediaPlayer, filePath);
                    } 
                    catch (System.Exception e) {
                        QuarafenLogger.LogInternalError(string.Format("Error setting media source:{0}",e.Message));
                        // Falls back to the Uri method even on older platforms if the plain path
                        // is rejected.
                        setMediaPlayerDataSourcePostHoneyComb(context, mediaPlayer, filePath);
                    }
                } else {
                    setMediaPlayerDataSourcePostHoneyComb(context, mediaPlayer, filePath);
                }
            } catch (System.Exception e) {
                Debug.Log("[JavaHelper] Error 2: " + e);
                // Reached only when the version lookup or the Uri method throws; a failure here
                // goes on to the caller.
                try {
                    setMediaPlayerDataSourceUsingFileDescriptor(mediaPlayer, filePath);
                } catch (System.Exception e2) {
                    Debug.Log("[JavaHelper] Error 3: " + e2);
                    throw;
                }
            }

        }

        static void setMediaPlayerDataSourcePreHoneyComb(AndroidJavaObject mediaPlayer, AndroidJavaObject filePath){
            mediaPlayer.Call("reset");
            mediaPlayer.Call("setDataSource",filePath);
        }
        
        static void setMediaPlayerDataSourcePostHoneyComb(AndroidJavaObject context, AndroidJavaObject mediaPlayer, AndroidJavaObject filePath){
            AndroidJavaClass uriClass   = new AndroidJavaClass("android.net.Uri");
            // A file path or a URL is already a Uri string: it is parsed as it is.
            AndroidJavaObject uriPath   = uriClass.CallStatic<AndroidJavaObject>("parse", filePath);
            
            mediaPlayer.Call("reset");
            mediaPlayer.Call("setDataSource", context, uriPath);
        }
        
        static void setMediaPlayerDataSourceUsingFileDescriptor(AndroidJavaObject mediaPlayer, AndroidJavaObject filePath){
            AndroidJavaObject fileObj       = new AndroidJavaObject("java.io.File", filePath);
            AndroidJavaObject inputStream   = new AndroidJavaObject("java.io.FileInputStream", fileObj);
            AndroidJavaObject fd            = inputStream.Call<AndroidJavaObject>("getFD");
            
            mediaPlayer.Call("reset");
            // The descriptor has been handed to the player before the stream is closed, which
            // happens also when setDataSource throws.
            try {
                mediaPlayer.Call("setDataSource", fd);
            } finally {
                inputStream.Call("close");
            }
        }
        
        static AndroidJavaObject getMediaPathFromContentUri(AndroidJavaObject context, AndroidJavaObject contentUri){
            AndroidJavaClass arrayClass             = new AndroidJavaClass("java.lang.reflect.Array");
            AndroidJavaClass stringClass            = new AndroidJavaClass("java.lang.String");
            // Builds a one-element String[] projection through reflection for the query.
            AndroidJavaObject projection            = arrayClass.CallStatic<AndroidJavaObject>("newInstance", stringClass, 1);
            AndroidJavaClass videoMediaStoreClass   = new AndroidJavaClass("android.provider.MediaStore$Video$Media");
            
            AndroidJavaObject DATA                  = videoMediaStoreClass.GetStatic<AndroidJavaObject>("DATA");
            
            arrayClass.CallStatic("set", projection, 0, DATA);
            
            AndroidJavaObject content   = context.Call<AndroidJavaObject>("getContentResolver");
            AndroidJavaObject cursor    = content.Call<AndroidJavaObject>("query", contentUri, projection, null, null, null);
            
            // The result of moveToFirst is not checked, so an empty cursor makes getString throw,
            // which the caller catches; the cursor is closed either way.
            cursor.Call("moveToFirst");
            
            int dataColumnIndex                     = cursor.Call<int>("getColumnIndexOrThrow", DATA);
            AndroidJavaObject path                  = null;
            try {
                path                                = cursor.Call<AndroidJavaObject>("getString", dataColumnIndex);
            } finally {
                cursor.Call("close");
            }
            
            return path;
        }
    }
}
