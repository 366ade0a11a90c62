/*
 * Performs the same three instance operations for this business type, but the child records are
 * supply-account rows and activity opinions instead of documents and attachments. The instance
 * record passed to the constructor provides the HIGHWAYPROINST_ID used in every filter. EndProcess
 * deletes the Running rows and then the instance. PutInStorage copies them, with the instance
 * last, into Storage types. DeleteProcess also removes the History supply-account rows. Each
 * method reports failure through a false result and an error string.
 */
using System;
using System.Web;
using SuperMap.RealEstate;
using SuperMap.RealEstate.WorkFlow;
using SuperMap.RealEstate.HighWay.Running.Business;

namespace SuperMap.RealEstate.HighWay.Plugins
{
	/// <summary>
	/// 其他补充-定义业务表流程实例处理类
	/// </summary>
	public class ProInst_900100
	{	
		/// <summary>
		/// Shared instance record whose ID selects every child row. It may be null, and each method
		/// checks for that first.
		/// </summary>
		private SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST     _HIGHWAYPROINST                     = null;
	
												
		public ProInst_900100(SuperMap.RealEstate.HighWay.Running.Business.HIGHWAYPROINST __HIGHWAYPROINST)
		{																	
			// Stored as given, with no check. A null instance is only reported later by the
			// methods.
			this._HIGHWAYPROINST                     = __HIGHWAYPROINST;											
		}
		
		/// <summary>
		/// 结束流程实例
		/// </summary>
		public bool EndProcess(SuperMap.RealEstate.WorkFlow.Instance.Business.ProInst WorkFlowProInst, out string ErrorString)
		{
			ErrorString                   = "";
			
			try
			{	
				// Returns false before any query when no instance was supplied, leaving every
				// table untouched.
				if(_HIGHWAYPROINST == null)
				{
					ErrorString           = "当前流程不存在";
					return false;
				}	

				// Supply-account rows are matched on HIGHWAYPROINST_ID, the same column used for
				// activity opinions in this class.
				SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT              _SUPPLYACCOUNT                      = new SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT _Model_SUPPLYACCOUNT in _SUPPLYACCOUNT.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_Model_SUPPLYACCOUNT.Delete();
				}
				
				SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION             _ACTINSTOPINION                     = new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst);			
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION _ACTINSTOPINION_Model in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_ACTINSTOPINION_Model.Delete();
				}
				
				// Deleted after the child loops, because each loop builds its filter from this
				// record's ID.
				_HIGHWAYPROINST.Delete();
				
				return true;
			}
			catch(Exception e)
			{
                // Failure at any step returns the exception message. Deletions completed earlier
                // in the method are not undone here.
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
				ErrorString                      = "";
                
				if(_HIGHWAYPROINST == null)
				{
					ErrorString                  = "当前流程不存在";
					return false;
				}	
				
				// Each matching Running row is copied with CopyFrom and the true flag into a fresh
				// Storage object, then inserted. The Running rows remain.
				SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT              _SUPPLYACCOUNT                      = new SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT(WorkFlowProInst);		
				foreach(SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT _Model_SUPPLYACCOUNT in _SUPPLYACCOUNT.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					SuperMap.RealEstate.HighWay.Storage.Business.SUPPLYACCOUNT Storage_SUPPLYACCOUNT = new SuperMap.RealEstate.HighWay.Storage.Business.SUPPLYACCOUNT(WorkFlowProInst);
					Storage_SUPPLYACCOUNT.CopyFrom(_Model_SUPPLYACCOUNT, true);
					Storage_SUPPLYACCOUNT.Insert();
				}
				
				SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION             _ACTINSTOPINION                     = new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst);			
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION _ACTINSTOPINION_Model in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION _ACTINSTOPINION_Storage = new SuperMap.RealEstate.HighWay.Storage.Business.ACTINSTOPINION(WorkFlowProInst);
					_ACTINSTOPINION_Storage.CopyFrom(_ACTINSTOPINION_Model, true);
					_ACTINSTOPINION_Storage.Insert();
				}
                
                // The instance record is copied only after its child rows. An exception in a child
                // loop means it is never inserted.
                SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST _HIGHWAYPROINST_Storage = new SuperMap.RealEstate.HighWay.Storage.Business.HIGHWAYPROINST(WorkFlowProInst); 	
                _HIGHWAYPROINST_Storage.CopyFrom(_HIGHWAYPROINST, true);
	            _HIGHWAYPROINST_Storage.Insert();
				
				return true;
			}
			catch(Exception e)
			{
                // Any Storage rows inserted before the exception stay in place.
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
				
				SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT              _SUPPLYACCOUNT                      = new SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.Running.Business.SUPPLYACCOUNT _Model_SUPPLYACCOUNT in _SUPPLYACCOUNT.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_Model_SUPPLYACCOUNT.Delete();
				}
				
				// Unlike EndProcess, this also clears supply-account rows from the History tables,
				// using the same instance ID.
				SuperMap.RealEstate.HighWay.History.Business.SUPPLYACCOUNT _SUPPLYACCOUNT_History = new SuperMap.RealEstate.HighWay.History.Business.SUPPLYACCOUNT(WorkFlowProInst);
				foreach(SuperMap.RealEstate.HighWay.History.Business.SUPPLYACCOUNT _SUPPLYACCOUNT_Model in _SUPPLYACCOUNT_History.FillCollection("where HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_SUPPLYACCOUNT_Model.Delete();
				}
				
				SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION             _ACTINSTOPINION                     = new SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION(WorkFlowProInst);			
				foreach(SuperMap.RealEstate.HighWay.Running.Business.ACTINSTOPINION _ACTINSTOPINION_Model in _ACTINSTOPINION.FillCollection("WHERE HIGHWAYPROINST_ID = " + _HIGHWAYPROINST.HIGHWAYPROINST_ID))
				{
					_ACTINSTOPINION_Model.Delete();
				}

				// The instance is removed last, once the Running and History child rows that
				// reference its ID are gone.
				_HIGHWAYPROINST.Delete();
				
				return true;
			}
			catch(Exception e)
			{
                // The message of the first exception is returned, and the rest of the deletions
                // are skipped.
                ErrorString                   = e.Message;
                
                return false;
			}
		}
	}
}
