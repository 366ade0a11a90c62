/*
 * Routes workflow lifecycle events for a highway case to a handler chosen by operation type.
 * EndProcess, PutInStorage and DeleteProcess each load the case record through
 * ProInstHelper.GetPropertyProinst and first run a shared step on the case's approval records.
 * Each then picks a ProInst_xxxxxx handler by Operation_Type_BaseValue, builds it around that
 * record, and returns the result of the handler's method of the same name. Messages the handlers
 * pass back are appended to ErrorString, and an operation type with no case throws. The priority,
 * transfer and turn-over events do nothing and report success.
 */
using System;
using System.Linq;
using SuperMap.RealEstate.WorkFlow.Instance;
using SuperMap.RealEstate.WorkFlow.Instance.Business;
using SuperMap.RealEstate.HighWay.Running.Business;
using SuperMap.RealEstate.ServiceModel;

namespace SuperMap.RealEstate.HighWay.Plugins
{
    /// <summary>
    /// Implements both the process-instance and activity-instance data action interfaces, so the
    /// workflow engine can use one object for whole-process events and step events alike.
    /// </summary>
    public class HighWayProInst : IWorkFlowProInstDataAction, IWorkFlowActInstDataAction
    {
        /// <summary>
        /// Each handler field keeps only the handler built by the latest dispatch for its operation
        /// type. Every call to EndProcess, PutInStorage or DeleteProcess makes a new handler around
        /// the freshly loaded case record and overwrites the field.
        /// </summary>
        private ProInst_100100 _ProInst_100100;
        private ProInst_100200 _ProInst_100200;
        private ProInst_400100 _ProInst_400100;
        private ProInst_310000 _ProInst_310000;
        private ProInst_310010 _ProInst_310010;
        private ProInst_320000 _ProInst_320000;
        private ProInst_350100 _ProInst_350100;
        private ProInst_350200 _ProInst_350200;
        private ProInst_350300 _ProInst_350300;
        private ProInst_600001 _ProInst_600001;
        private ProInst_600002 _ProInst_600002;
        private ProInst_600003 _ProInst_600003;
        private ProInst_600004 _ProInst_600004;
        private ProInst_600005 _ProInst_600005;
        private ProInst_600006 _ProInst_600006;
        private ProInst_900100 _ProInst_900100;
        /// <summary>
        /// Handler messages are appended here with += and nothing shown ever clears it, so messages
        /// from successive calls on one instance pile up. It starts as null, and appending to null
        /// gives just the message.
        /// </summary>
        public string ErrorString { get; set; }
        /// <summary>
        /// Finishing a case takes two steps: the case's approval records are deleted first, then
        /// the type-specific handler's EndProcess runs, and its result becomes the return value.
        /// </summary>
        public bool EndProcess(ProInst WorkFlowProInst)
        {
            // This initial true is never returned, because every case overwrites it with the
            // handler's result and the default case throws instead.
            bool result = true;
            string strMessage = "";
            // The record is loaded once and the same object goes to both DeleteCommonInfo and the
            // chosen handler, so both act on one in-memory case record.
            HIGHWAYPROINST _HIGHWAYPROINST = ProInstHelper.GetPropertyProinst(WorkFlowProInst);

            // 移除办件相关审批表，转存储留到需要时再处理
            DeleteCommonInfo(_HIGHWAYPROINST);

            // Several codes share one handler. For example, 320100 falls through to the 320000
            // label, so ProInst_320000 is built and its EndProcess decides the result.
            switch (WorkFlowProInst.Operation_Type_BaseValue)
            {
                case 100100:
                    // This false is overwritten by the next line; if the handler throws, the
                    // exception leaves this method and no value is returned.
                    result = false;
                    _ProInst_100100 = new ProInst_100100(_HIGHWAYPROINST);
                    // The handler reports its message through the out parameter, which is appended
                    // to ErrorString whether the call returns true or false.
                    result = _ProInst_100100.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                // Codes 100200 and 100201 are both served by ProInst_100200.
                case 100200:
                case 100201:
                    result = false;
                    _ProInst_100200 = new ProInst_100200(_HIGHWAYPROINST);
                    result = _ProInst_100200.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 400100:
                    result = false;
                    _ProInst_400100 = new ProInst_400100(_HIGHWAYPROINST);
                    result = _ProInst_400100.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 310000:
                    result = false;
                    _ProInst_310000 = new ProInst_310000(_HIGHWAYPROINST);
                    result = _ProInst_310000.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 310010:
                    result = false;
                    _ProInst_310010 = new ProInst_310010(_HIGHWAYPROINST);
                    result = _ProInst_310010.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                // Codes 320000, 320100 and 320200 are all served by ProInst_320000.
                case 320000:
                case 320100:
                case 320200:
                    result = false;
                    _ProInst_320000 = new ProInst_320000(_HIGHWAYPROINST);
                    result = _ProInst_320000.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350100:
                    result = false;
                    _ProInst_350100 = new ProInst_350100(_HIGHWAYPROINST);
                    result = _ProInst_350100.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350200:
                    result = false;
                    _ProInst_350200 = new ProInst_350200(_HIGHWAYPROINST);
                    result = _ProInst_350200.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350300:
                    result = false;
                    _ProInst_350300 = new ProInst_350300(_HIGHWAYPROINST);
                    result = _ProInst_350300.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
				case 600001:
                    result = false;
                    _ProInst_600001 = new ProInst_600001(_HIGHWAYPROINST);
                    result = _ProInst_600001.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600002:
                    result = false;
                    _ProInst_600002 = new ProInst_600002(_HIGHWAYPROINST);
                    result = _ProInst_600002.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
				case 600005:
                    result = false;
                    _ProInst_600005 = new ProInst_600005(_HIGHWAYPROINST);
                    result = _ProInst_600005.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                 case 600006:
                    result = false;
                    _ProInst_600006 = new ProInst_600006(_HIGHWAYPROINST);
                    result = _ProInst_600006.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600003:
                    result = false;
                    _ProInst_600003 = new ProInst_600003(_HIGHWAYPROINST);
                    result = _ProInst_600003.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600004:
                    result = false;
                    _ProInst_600004 = new ProInst_600004(_HIGHWAYPROINST);
                    result = _ProInst_600004.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 900100:
                    result = false;
                    _ProInst_900100 = new ProInst_900100(_HIGHWAYPROINST);
                    result = _ProInst_900100.EndProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                default:
                    // By the time this throws, DeleteCommonInfo has already called Delete on the
                    // case's approval records, so an unconfigured type still has those deletions
                    // issued.
                    throw new Exception("Plugins尚未配置");
            }
            return result;
        }
        /// <summary>
        /// Storing a case copies its approval records into the storage tables first, then calls the
        /// type-specific handler's PutInStorage. Unlike EndProcess, this path does not delete the
        /// working approval records.
        /// </summary>
        public bool PutInStorage(ProInst WorkFlowProInst)
        {
            bool result = true;

            string strMessage = "";
            // The case record is loaded once here and shared by PutInStorageCommonInfo and the
            // chosen handler.
            HIGHWAYPROINST _HIGHWAYPROINST = ProInstHelper.GetPropertyProinst(WorkFlowProInst);

            // 入库需要入公用库的数据
            PutInStorageCommonInfo(_HIGHWAYPROINST);

            // The mapping from codes to handlers matches EndProcess: 100201 goes to
            // ProInst_100200, and 320100 and 320200 go to ProInst_320000.
            switch (WorkFlowProInst.Operation_Type_BaseValue)
            {
                case 100100:
                    result = false;
                    _ProInst_100100 = new ProInst_100100(_HIGHWAYPROINST);
                    // The handler's bool is returned as is; a false result does not undo the
                    // approval copies already inserted above.
                    result = _ProInst_100100.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 100200:
                case 100201:
                    result = false;
                    _ProInst_100200 = new ProInst_100200(_HIGHWAYPROINST);
                    result = _ProInst_100200.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 400100:
                    result = false;
                    _ProInst_400100 = new ProInst_400100(_HIGHWAYPROINST);
                    result = _ProInst_400100.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 310000:
                    result = false;
                    _ProInst_310000 = new ProInst_310000(_HIGHWAYPROINST);
                    result = _ProInst_310000.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 310010:
                    result = false;
                    _ProInst_310010 = new ProInst_310010(_HIGHWAYPROINST);
                    result = _ProInst_310010.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 320000:
                case 320100:
                case 320200:
                    result = false;
                    _ProInst_320000 = new ProInst_320000(_HIGHWAYPROINST);
                    result = _ProInst_320000.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350100:
                    result = false;
                    _ProInst_350100 = new ProInst_350100(_HIGHWAYPROINST);
                    result = _ProInst_350100.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350200:
                    result = false;
                    _ProInst_350200 = new ProInst_350200(_HIGHWAYPROINST);
                    result = _ProInst_350200.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350300:
                    result = false;
                    _ProInst_350300 = new ProInst_350300(_HIGHWAYPROINST);
                    result = _ProInst_350300.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
				case 600001:
                    result = false;
                    _ProInst_600001 = new ProInst_600001(_HIGHWAYPROINST);
                    result = _ProInst_600001.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600002:
                    result = false;
                    _ProInst_600002 = new ProInst_600002(_HIGHWAYPROINST);
                    result = _ProInst_600002.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600003:
                    result = false;
                    _ProInst_600003 = new ProInst_600003(_HIGHWAYPROINST);
                    result = _ProInst_600003.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600004:
                    result = false;
                    _ProInst_600004 = new ProInst_600004(_HIGHWAYPROINST);
                    result = _ProInst_600004.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600005:
                    result = false;
                    _ProInst_600005 = new ProInst_600005(_HIGHWAYPROINST);
                    result = _ProInst_600005.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600006:
                    result = false;
                    _ProInst_600006 = new ProInst_600006(_HIGHWAYPROINST);
                    result = _ProInst_600006.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 900100:
                    result = false;
                    _ProInst_900100 = new ProInst_900100(_HIGHWAYPROINST);
                    result = _ProInst_900100.PutInStorage(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                default:
                    // When this throws, the approval records have already been copied into storage
                    // by PutInStorageCommonInfo.
                    throw new Exception("Plugins尚未配置");
            }

            return result;
        }
        /// <summary>
        /// Deleting a case follows the same two steps as EndProcess: the approval records are
        /// deleted, then the handler's DeleteProcess runs.
        /// </summary>
        public bool DeleteProcess(ProInst WorkFlowProInst)
        {
            // This starts as false, unlike the other two dispatchers, but either way it is always
            // replaced by the handler's result or the method throws.
            bool result = false;
            string strMessage = "";
            HIGHWAYPROINST _HIGHWAYPROINST = ProInstHelper.GetPropertyProinst(WorkFlowProInst);

            // 移除办件相关审批表，转存储留到需要时再处理
            DeleteCommonInfo(_HIGHWAYPROINST);

            // The case list matches EndProcess and PutInStorage, so a new operation type needs a
            // case added in all three switches or it throws here.
            switch (WorkFlowProInst.Operation_Type_BaseValue)
            {
                case 100100:
                    result = false;
                    _ProInst_100100 = new ProInst_100100(_HIGHWAYPROINST);
                    // The handler's message is appended to ErrorString in the same way as in the
                    // other dispatchers.
                    result = _ProInst_100100.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 100200:
                case 100201:
                    result = false;
                    _ProInst_100200 = new ProInst_100200(_HIGHWAYPROINST);
                    result = _ProInst_100200.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 400100:
                    result = false;
                    _ProInst_400100 = new ProInst_400100(_HIGHWAYPROINST);
                    result = _ProInst_400100.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 310000:
                    result = false;
                    _ProInst_310000 = new ProInst_310000(_HIGHWAYPROINST);
                    result = _ProInst_310000.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 310010:
                    result = false;
                    _ProInst_310010 = new ProInst_310010(_HIGHWAYPROINST);
                    result = _ProInst_310010.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 320000:
                case 320100:
                case 320200:
                    result = false;
                    _ProInst_320000 = new ProInst_320000(_HIGHWAYPROINST);
                    result = _ProInst_320000.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350100:
                    result = false;
                    _ProInst_350100 = new ProInst_350100(_HIGHWAYPROINST);
                    result = _ProInst_350100.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350200:
                    result = false;
                    _ProInst_350200 = new ProInst_350200(_HIGHWAYPROINST);
                    result = _ProInst_350200.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 350300:
                    result = false;
                    _ProInst_350300 = new ProInst_350300(_HIGHWAYPROINST);
                    result = _ProInst_350300.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
				case 600001:
                    result = false;
                    _ProInst_600001 = new ProInst_600001(_HIGHWAYPROINST);
                    result = _ProInst_600001.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600002:
                    result = false;
                    _ProInst_600002 = new ProInst_600002(_HIGHWAYPROINST);
                    result = _ProInst_600002.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
				case 600003:
                    result = false;
                    _ProInst_600003 = new ProInst_600003(_HIGHWAYPROINST);
                    result = _ProInst_600003.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600004:
                    result = false;
                    _ProInst_600004 = new ProInst_600004(_HIGHWAYPROINST);
                    result = _ProInst_600004.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600005:
                    result = false;
                    _ProInst_600005 = new ProInst_600005(_HIGHWAYPROINST);
                    result = _ProInst_600005.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 600006:
                    result = false;
                    _ProInst_600006 = new ProInst_600006(_HIGHWAYPROINST);
                    result = _ProInst_600006.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                case 900100:
                    result = false;
                    _ProInst_900100 = new ProInst_900100(_HIGHWAYPROINST);
                    result = _ProInst_900100.DeleteProcess(WorkFlowProInst, out strMessage);
                    this.ErrorString += strMessage;
                    break;
                default:
                    // The approval deletions above have already been issued when this throws.
                    throw new Exception("Plugins尚未配置");
            }
            return result;
        }

        #region 转公用库 移除公用库数据

        /// <summary>
        /// 完结删除审批基础信息
        /// </summary>
        public void DeleteCommonInfo(HIGHWAYPROINST _HIGHWAYPROINST)
        {
            #region 审批表
            // Delete is called on every approval record attached to the case, and an empty
            // collection deletes nothing. Only records reached through ApprovedCollection are
            // touched; the case record itself is left to the handler.
            foreach (APPROVED _APPROVED in _HIGHWAYPROINST.ApprovedCollection)
            {
                _APPROVED.Delete();
            }
            #endregion

        }

        /// <summary>
        /// 入库处理审批基础信息
        /// </summary>
        public void PutInStorageCommonInfo(HIGHWAYPROINST _HIGHWAYPROINST)
        {
            #region 审批表
            // A single variable is reused: a new storage object is assigned to it on each pass,
            // and it stays null when there are no approval records.
            SuperMap.RealEstate.HighWay.Storage.Business.APPROVED _s_APPROVED = null;
            foreach (APPROVED _APPROVED in _HIGHWAYPROINST.ApprovedCollection)
            {
                // The storage object is bound to the case record's transaction, so its select,
                // delete and insert run in the same transaction as the working data.
                _s_APPROVED = new SuperMap.RealEstate.HighWay.Storage.Business.APPROVED(_HIGHWAYPROINST.Transaction);
                // Setting the key before Select lets Select look up an existing storage row with
                // the same APPROVED_ID.
                _s_APPROVED.APPROVED_ID = _APPROVED.APPROVED_ID;
                // If a stored copy already exists, it is deleted and the object is reset before
                // being filled again. This makes the step a replace rather than a duplicate insert
                // when a case is stored more than once.
                if (_s_APPROVED.Select())
                {
                    _s_APPROVED.Delete();
                    _s_APPROVED.ResetProperty();
                }
                // The values come from the working approval record. This happens whether or not a
                // stored row was found, so every working record gets exactly one Insert per call.
                _s_APPROVED.CopyFrom(_APPROVED, true);
                // Insert runs once for each approval record. With three records, two of them
                // already stored, the loop issues two deletes and three inserts.
                _s_APPROVED.Insert();
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// 获取行政审批实例
        /// </summary>
        public HIGHWAYPROINST GetPropertyProinst(ProInst WorkFlowProInst)
        {
            // The lookup object is built on the workflow instance's transaction, so the search
            // sees that transaction's uncommitted data.
            HIGHWAYPROINST _HIGHWAYPROINST = new HIGHWAYPROINST(WorkFlowProInst.Transaction);
            // The case is matched by its "proinst_id" column against the workflow instance's
            // ProInst_ID.
            _HIGHWAYPROINST.AddSearchParameter("proinst_id", WorkFlowProInst.ProInst_ID);
            // On a successful Search, the same object is returned, now filled with the matching
            // case record.
            if (_HIGHWAYPROINST.Search())
            {
                return _HIGHWAYPROINST;
            }
            // A missing case is treated as an error rather than returning null, so callers never
            // receive an unfilled record.
            throw new Exception("无法获取ProInst实例对象！");
        }

        /// <summary>
        /// 取消优先受理
        /// </summary>
        public bool OverRuled(ProInst ProInst)
        {
            // No data action is taken for this event; it always returns true, so the engine's flow
            // is never blocked here.
            return true;
        }

        /// <summary>
        /// 优先受理
        /// </summary>
        public bool OverRuling(ProInst ProInst)
        {
            // Always returns true with no side effects.
            return true;
        }

        /// <summary>
        /// 流程已转移
        /// </summary>
        public bool Transfered(ProInst ProInst)
        {
            // Always returns true with no side effects.
            return true;
        }

        /// <summary>
        /// 转移流程
        /// </summary>
        public bool Transferring(ProInst ProInst)
        {
            // Always returns true with no side effects.
            return true;
        }

        /// <summary>
        /// 流程已转办
        /// </summary>
        public bool TurnOvered(ProInst ProInst)
        {
            // Always returns true with no side effects.
            return true;
        }

        /// <summary>
        /// 流程转办
        /// </summary>
        public bool TurnOvering(ProInst ProInst)
        {
            // Always returns true with no side effects; none of the six event hooks reads its
            // argument or touches ErrorString.
            return true;
        }
    }
}
