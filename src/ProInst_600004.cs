/*
 * Handles the end-of-life data steps for one workflow instance by working through the records that
 * share its HIGHWAYPROINST_ID. The instance record is set once in the constructor, and every
 * method reads its ID to find initiation documents, joint-sign records, attachments and activity
 * opinions in the Running tables. EndProcess and DeleteProcess delete those rows and then the
 * instance itself, and DeleteProcess also removes the attachment files from the upload folder.
 * PutInStorage copies each of those rows and the instance into the matching Storage types. Each
 * method returns false with a message instead of throwing.
 */
using System;
using System.IO;
using System.Web;
using SuperMap.RealEstate;
using SuperMap.RealEstate.WorkFlow;
using SuperMap.RealEstate.HighWay.Running.Business;

namespace SuperMap.RealEstate.HighWay.Plugins
{
	/// <summary>
	/// 简易审批-定义业务表流程实例处理类
	/// </summary>
	public class ProInst_600004
	{	
		/// <summary>
		/// Running instance record shared by all three methods. Its HIGHWAYPROINST_ID is the value
		/// in every record filter, and it may be null, which each method checks before touching
		/// data.
		/// </summary>
		private SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST     _HIGHWAYPROINST                     = null;
	
												
		/// <summary>
		/// Stores the record without validating it, so a null instance is only reported when a
		/// method is called.
		/// </summary>
		public ProInst_600004(SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST __HIGHWAYPROINST)
		{																	
			this._HIGHWAYPROINST                     = __HIGHWAYPROINST;											
		}
		
		/// <summary>
		/// 结束流程实例
		/// </summary>
		public bool EndProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
		{
			// Stays empty when the method succeeds, so callers can rely on it only when the result
			// is false.
			ErrorString                   = "";
			
			try
			{	
				// A missing instance returns false before any query runs, so no rows are read or
				// deleted.
				if(_HIGHWAYPROINST == null)
				{
					ErrorString           = "当前流程不存在";
					return false;
				}	
						
				// The new object only serves to run FillCollection for the current workflow
				// instance. The filter is built by joining the column name and the ID, so an ID of
				// 42 gives "where PROINST_ID = 42".
				SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT        _INITIATION_DOCUMENT                = new SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT _Model_INITIATION_DOCUMENT in _INITIATION_DOCUMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_Model_INITIATION_DOCUMENT.Delete();
				}	
				
				// Joint-sign rows are matched on HIGHWAYPROINST_ID, while documents and
				// attachments use PROINST_ID. Both columns are compared against the same instance
				// ID.
				SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN                _JOINTLYSIGN                        = new SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN _Model_JOINTLYSIGN in _JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_Model_JOINTLYSIGN.Delete();
				}
				
				// Only the attachment rows are removed here. Any files on disk stay in place,
				// unlike in DeleteProcess.
				SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT                 _ATTACHMENT                 = new SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT _Model_ATTACHMENT in _ATTACHMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_Model_ATTACHMENT.Delete();
				}	
				
				SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION             _ACTINSTOPINION                     = new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst);			
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION _ACTINSTOPINION_Model in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_ACTINSTOPINION_Model.Delete();
				}
				
				// The instance record is deleted last, after every filter that reads its ID has
				// already run.
				_HIGHWAYPROINST.Delete();
				
				return true;
			}
			catch(Exception e)
			{
                // An exception at any step ends the method with its message. This method does not
                // reverse rows already deleted by earlier loops.
                ErrorString               = e.Message;
                return false;
			}
		}
		
		/// <summary>
        /// 流程实例入库
        /// </summary>
		public bool PutInStorage(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
		{
			try
			{
				// Assigned inside the try block as the first statement, so the out parameter is
				// set on every path.
				ErrorString                      = "";
                
				if(_HIGHWAYPROINST == null)
				{
					ErrorString                  = "当前流程不存在";
					return false;
				}	
				
				// Each Running row gets its own new Storage object, filled by CopyFrom with the
				// true flag and then inserted. The Running rows are left in place.
				SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT _INITIATION_DOCUMENT                = new SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT _Model_INITIATION_DOCUMENT in _INITIATION_DOCUMENT.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					SuperMap.RealEstate.HighWay.Storage.Business.INITIATION_DOCUMENT Storage_INITIATION_DOCUMENT = new SuperMap.RealEstate.HighWay.Storage.Business.INITIATION_DOCUMENT(WorkFlowProInst);
					Storage_INITIATION_DOCUMENT.CopyFrom(_Model_INITIATION_DOCUMENT, true);
					Storage_INITIATION_DOCUMENT.Insert();
				}	
				
				SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN                _JOINTLYSIGN                        = new SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN(WorkFlowProInst);		
				foreach(SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN _Model_JOINTLYSIGN in _JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN Storage_JOINTLYSIGN = new SuperMap.RealEstate.HighWay.Storage.Business.JOINTLYSIGN(WorkFlowProInst);
					Storage_JOINTLYSIGN.CopyFrom(_Model_JOINTLYSIGN, true);
					Storage_JOINTLYSIGN.Insert();
				}
				
				SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT                 _ATTACHMENT                = new SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT _Model_ATTACHMENT in _ATTACHMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT Storage_ATTACHMENT = new SuperMap.RealEstate.HighWay.Storage.Business.ATTACHMENT(WorkFlowProInst);
					Storage_ATTACHMENT.CopyFrom(_Model_ATTACHMENT, true);
					Storage_ATTACHMENT.Insert();
				}	
				
				SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION             _ACTINSTOPINION                     = new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst);			
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION _ACTINSTOPINION_Model in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION _ACTINSTOPINION_Storage = new SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION(WorkFlowProInst);
					_ACTINSTOPINION_Storage.CopyFrom(_ACTINSTOPINION_Model, true);
					_ACTINSTOPINION_Storage.Insert();
				}
                
                // The instance is copied after all of its child rows. If a child insert throws,
                // the instance never reaches Storage.
                SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST _HIGHWAYPROINST_Storage = new SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst); 	
                _HIGHWAYPROINST_Storage.CopyFrom(_HIGHWAYPROINST, true);
	            _HIGHWAYPROINST_Storage.Insert();
				
				return true;
			}
			catch(Exception e)
			{
                // Rows inserted into Storage before the failure remain, and the method reports
                // only the first exception message.
                ErrorString                  = e.Message;
                return false;
			}
		}
		
		/// <summary>
        /// 流程实例删除
        /// </summary>
		public bool DeleteProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
		{
			ErrorString                      = "";
			
			try
			{	
				if(_HIGHWAYPROINST == null)
				{
					ErrorString                  = "当前流程不存在";
					return false;
				}

				// Clears the same Running tables as EndProcess. The difference is that attachments
				// also have their files removed from disk.
				SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT        _INITIATION_DOCUMENT                = new SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.INITIATION_DOCUMENT _Model_INITIATION_DOCUMENT in _INITIATION_DOCUMENT.FillCollection("where PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_Model_INITIATION_DOCUMENT.Delete();
				}	
				
				SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN                _JOINTLYSIGN                        = new SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.JOINTLYSIGN _Model_JOINTLYSIGN in _JOINTLYSIGN.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_Model_JOINTLYSIGN.Delete();
				}
				
				SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION             _ACTINSTOPINION                     = new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst);			
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION _ACTINSTOPINION_Model in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_ACTINSTOPINION_Model.Delete();
				}
				
				SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT					_ATTACHMENT							= new SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ATTACHMENT _Model_ATTACHMENT in _ATTACHMENT.FillCollection("WHERE PROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					// Files are only looked for when the upload directory exists. This depends on
					// HttpContext.Current, so it works only during a web request. The path is the
					// mapped folder, a backslash, and ATTACHMENT_NAME.
					if(Directory.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document")))
                    {
                       if(File.Exists(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + _Model_ATTACHMENT.ATTACHMENT_NAME))
                       {
                            File.Delete(HttpContext.Current.Server.MapPath("~/UploadImageDir/Document/") + "\\" + _Model_ATTACHMENT.ATTACHMENT_NAME);
                       }
                    }
                    
                    // The attachment row is deleted whether or not a file was found. A failed
                    // File.Delete throws, which skips this row and the rest of the method.
                    _Model_ATTACHMENT.Delete();
				}
				
				// The parent record goes last, as in EndProcess, so each earlier filter can still
				// use its ID.
				_HIGHWAYPROINST.Delete();
				
				return true;
			}
			catch(Exception e)
			{
                ErrorString                   = e.Message;
                
                return false;
			}
		}
	}
}
