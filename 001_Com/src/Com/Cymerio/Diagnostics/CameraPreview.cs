/*
 * A surface view that shows a camera's live preview and feeds its frames and focus results to
 * callbacks supplied by the caller. The holder callbacks drive it: SurfaceCreated attaches the
 * camera to the surface, and SurfaceChanged restarts the preview at the chosen size. Camera
 * exceptions in either step are caught and dropped.
 */
using Android.Views;
using Android.Content;
using Android.Hardware;
using Java.IO;
using System;

namespace Com.Cymerio.Diagnostics {

	class CameraPreview : SurfaceView, ISurfaceHolderCallback {
	    private ISurfaceHolder _holder;
	    private Camera _camera;
	    private Camera.IPreviewCallback previewCallback;
	    private Camera.IAutoFocusCallback autoFocusCallback;
	    public CameraPreview(Context context, Camera camera, Camera.IPreviewCallback previewCb, Camera.IAutoFocusCallback autoFocusCb) : base (context) {
		    _camera = camera;
		    previewCallback = previewCb;
		    autoFocusCallback = autoFocusCb;
		    _holder = Holder;
		    _holder.AddCallback (this);
		}
		
		
	    public void SurfaceCreated(ISurfaceHolder holder) {
	        try {
	            _camera.SetPreviewDisplay(holder);
	        } catch (Exception exception) {
	        }
	    }
		
	    public void SurfaceDestroyed (ISurfaceHolder holder) {}
	
		public void SurfaceChanged (ISurfaceHolder holder, Android.Graphics.Format format, int width, int height) {
			
			if (this._holder.Surface == null){
			  // preview surface does not exist
			  return;
			}
			     
			// stop preview before making changes
			try {
			  _camera.StopPreview();
			} catch (Exception e){
			  // ignore: tried to stop a non-existent preview
			}
			     
			// set preview size and make any resize, rotate or
			// reformatting changes here
			
			// start preview with new settings
			try {
			  _camera.SetDisplayOrientation (0);
			  
			  Camera.Parameters parameters = _camera.GetParameters ();
			  Camera.Size maxSize = parameters.PreviewSize;
			  // Keeps the last landscape-or-square size that beats the current pick in width or in
			  // height, not by area. Starting from 640x480, 1280x720 wins on width, and a later
			  // 960x960 then wins on height over 720.
			  foreach (var size in parameters.SupportedPreviewSizes) {
			  	//portrait sizes are swapped?
			  	if (size.Height <= size.Width) {
			  		if (size.Width > maxSize.Width || size.Height > maxSize.Height) {
			  			maxSize = size;
			  		}
			  	}
			  }
			  parameters.SetPreviewSize (maxSize.Width, maxSize.Height);
			  _camera.SetParameters (parameters);

			  _camera.SetPreviewDisplay(_holder);

			  // Frames reach previewCallback only once the preview starts on the next line, and
			  // the callback is set again on every surface change.
			  _camera.SetPreviewCallback (previewCallback);
			  _camera.StartPreview();
			  _camera.AutoFocus (autoFocusCallback);
			  
			} catch (Exception e){
			}
		}
	}
}
