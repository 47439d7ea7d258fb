/*
 * Runs a list of search conditions against the data service and reports progress through static
 * events. Sync_Search sends every condition in turn, merges the returned DataSets and hands the
 * merged set to the view at the end. Async_Search sends one condition at a time: internalQuery
 * starts a request for the condition at index, and the completion callback loads its result,
 * reports it, then advances index and starts the next, so requests are chained rather than run in
 * parallel. The fields continueFlag, index, percent and handlerList are shared between these
 * methods and the cancel handler, and are reset at the start of each search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;

namespace SearchAddIns.Core
{
    public class SearchManager
    {
        public SearchManager()
        {
        }

        #region 字段

        /// <summary>
        /// Cleared by the view's CancelSearch; both search paths check it before delivering results
        /// or starting the next request.
        /// </summary>
        private bool continueFlag=true;
        /// <summary>
        /// index points at the condition currently being queried in async mode; percent holds the
        /// total condition count and is passed in every LoadEventArgs.
        /// </summary>
        private int index;
        private int percent;
        private IList<IConditions> conditionsList;
        private IViewContent iView;
        /// <summary>
        /// Handles of outstanding async requests, used by cancel to abort them; it is also the lock
        /// object around event raising and result loading.
        /// </summary>
        List<int> handlerList= new List<int>();
        #endregion

        #region 公共属性
        /// <summary>
        /// 查询条件列表
        /// </summary>
        public IList<IConditions> ConditionsList
        {
            get { return conditionsList; }
            set { conditionsList = value; }
        }

        /// <summary>
        /// 视图
        /// </summary>
        public IViewContent IView
        {
            get { return iView; }
            set { iView = value; }
        }
        #endregion

        #region 事件实现

        /// <summary>
        /// With no outstanding request, cancel only clears the flag, so a synchronous search skips
        /// its final EndSearch and AddDataTable once the loop finishes.
        /// </summary>
        void iView_CancelSearch(object sender, EventArgs e)
        {
            if (handlerList.Count ==0)
            {
                continueFlag = false;
                return;
            }
            // For each pending handle, the request is aborted and CancelSearch and EndSearch (with
            // -1) are raised, reporting the owner of the condition at the current index.
            foreach (int handler in handlerList)
            {
                DataService.Proxy.CancelAsync(handler);
                continueFlag = false;
                LoadEventArgs le = new LoadEventArgs(this.percent);
                le.Item = this.conditionsList[index].Owner as BaseItem;
                OnCancelSearch(le);
                DisplayStateEventArgs de = new DisplayStateEventArgs(this.iView, -1);
                OnEndSearch(de);
            }
            
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 同步搜索信息
        /// </summary>
        /// <param name="conditionsList">查询条件列表</param>
        /// <param name="iViewContent">视图对象</param>
        public void Sync_Search(IList<IConditions> conditionsList, IViewContent iViewContent)
        {
            this.ConditionsList = conditionsList;
            this.IView = iViewContent;
            // Reset so a cancel from an earlier search does not suppress this one.
            this.continueFlag = true;
            DisplayStateEventArgs de = new DisplayStateEventArgs(this.iView, 1);
            OnBeginSearch(de);//触发界面处理方法   

            //注册视图事件
            iView.CancelSearch += new EventHandler<EventArgs>(iView_CancelSearch);

            //根据查询条件处理数据
            DataSet ds = new DataSet();
            // Conditions are processed one after another on the calling thread; a cancel cannot
            // interrupt the loop, it only stops the results from being delivered afterwards.
            foreach (IConditions con in ConditionsList)
            {
                // A null result is skipped, so a condition that returns nothing adds no tables to
                // the merged set.
                DataSet dsTemp = DataService.Proxy.ProcessToDataSet(con.Protocol);
                if (dsTemp != null)
                {
                    ds.Merge(dsTemp);
                }
            }
            // EndSearch is raised before the merged data reaches the view.
            if (continueFlag)
            {
                DisplayStateEventArgs deEnd = new DisplayStateEventArgs(this.iView, 1);
                OnEndSearch(deEnd);
                //加载数据到视图
                iView.AddDataTable(ds, new object());
            }
        }

        /// <summary>
        /// 异步搜索信息
        /// </summary>
        /// <param name="conditionsList">查询条件列表</param>
        /// <param name="iViewContent">视图对象</param>
        public void Async_Search(IList<IConditions> conditionsList, IViewContent iViewContent)
        {
            this.ConditionsList = conditionsList;
            this.IView = iViewContent;

            // Example: three conditions give percent 3, which is sent with BeginSearch and every
            // later LoadEventArgs.
            this.percent = conditionsList.Count;
            this.index = 0;
            this.continueFlag = true;
            // Clears handles left by a previous search so cancel does not abort requests that
            // belong to it.
            handlerList.Clear();
            DisplayStateEventArgs de = new DisplayStateEventArgs(this.iView, percent);
            // After BeginSearch, the view's cancel event is hooked and the first condition is
            // queried; this expects a non-empty list, because internalQuery reads element 0.
            OnBeginSearch(de);//触发查询开始事件

            //注册视图事件
            iView.CancelSearch += new EventHandler<EventArgs>(iView_CancelSearch);

            //根据查询条件处理数
            internalQuery(index);
        }
        #endregion

        #region 内部实现方法

        /// <summary>
        /// 内部查询方法
        /// </summary>
        /// <param name="i">索引号</param>
        private void internalQuery(int i)
        {
            //将该次查询开始通知到界面
            lock (handlerList)
            {
                // BeginQuery is raised for every condition, including one reached after a cancel,
                // with the condition's owner as the item.
                LoadEventArgs le = new LoadEventArgs(this.percent);
                le.Item = this.conditionsList[i].Owner as BaseItem;
                OnBeginQuery(le);
            }

            // The proxy is chosen from the route path of the condition owner, which must be a
            // SubItem; the whole conditions list travels as user state and comes back in the
            // completion arguments.
            if (continueFlag)
            {
                //开始异步查询结果集
                int handler=DataService.GetProxy((conditionsList[i].Owner as SubItem).IncludedRoute.RoutePath)
                    .AsyncProcess(ModuleManager.Instance.CenterServer.ID, conditionsList[i].Protocol, this.conditionsList,
                                  Proxy_AsyncProcessCompleted);
                handlerList.Add(handler);
            }
            else
            {
                // When the search was cancelled, no request is sent and EndSearch is raised with
                // -1 instead.
                DisplayStateEventArgs deEnd = new DisplayStateEventArgs(this.iView, -1);
                OnEndSearch(deEnd);
            }            
        }

        #endregion

        #region 类事件实现

        /// <summary>
        /// 异步查询完成后进行处理
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">异步查询完成事件</param>
        private void Proxy_AsyncProcessCompleted(object sender, TORTAVIA.NetView.Proxy.AsyncProcessCompletedEventArgs e)
        {
            // After a cancel, late completions are ignored; the cancel handler has already raised
            // CancelSearch and EndSearch.
            if (!this.continueFlag)
            {
                return;
            }
            

            handlerList.Remove(e.Handler);
            //将查询玩的结果加载到View
            lock (handlerList)
            {
                if (e.Error == null)
                {
                    StringReader sr = new StringReader(e.Protocol);
                    DataSet ds = new DataSet();
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // The returned protocol text is parsed as XML into a DataSet with DTD
                    // processing prohibited and no resolver, so no external documents are fetched
                    // while reading.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    ds.ReadXml(XmlReader.Create(sr, settings));
                    //1、加入数据集
                    if (e.UserState != null)
                    {
                        // The result is tagged with the condition at the current index, taken from
                        // the list that was passed as user state.
                        iView.AddDataTable(ds, (e.UserState as IList<IConditions>)[index]);
                    }

                    //2、向View传递数据进度查询进度和查询查询条件类型等相关信息
                    LoadEventArgs le = new LoadEventArgs(this.percent);
                    // EndQuery carries the condition and, when it has one, its owner so the view
                    // can mark which item finished.
                    le.Condition = (e.UserState as IList<IConditions>)[index];
                    if ((e.UserState as IList<IConditions>)[index].Owner != null)
                    {
                        le.Item = (e.UserState as IList<IConditions>)[index].Owner as BaseItem;
                    }
                    OnEndQuery(le);
                }
                else
                {
                    //3、异常显示
                    ExceptionEventArgs exceptionE = new ExceptionEventArgs(e.Error.Message);
                    // A failed request is reported through ExceptionShow with the error message,
                    // and the chain still moves on to the next condition below.
                    exceptionE.Condition = (e.UserState as IList<IConditions>)[index];
                    if ((e.UserState as IList<IConditions>)[index].Owner != null)
                    {
                        exceptionE.Item = (e.UserState as IList<IConditions>)[index].Owner as BaseItem;
                    }
                    OnExceptionShow(exceptionE);
                } 
                
                //开始查询下一个查询条件
                if (conditionsList.Count > index + 1)
                {
                    // Example: with three conditions, completions at index 0 and 1 start queries 1
                    // and 2; after index 2, 3 > 3 is false and EndSearch is raised with -1.
                    index++;//查询下一项查询条件
                    internalQuery(index);
                }
                else
                {
                    DisplayStateEventArgs deEnd = new DisplayStateEventArgs(this.iView, -1);
                    OnEndSearch(deEnd);
                }
            }
        }
        #endregion

        #region 公开事件

        /// <summary>
        /// 取消查询事件（Cancel后设备信息和查询状态重置）
        /// </summary>
        public static event EventHandler<LoadEventArgs> CancelSearch;
        /// <summary>
        /// The events are static, so subscribers receive notifications from every SearchManager
        /// instance, with the raising instance as sender.
        /// </summary>
        protected internal void OnCancelSearch(LoadEventArgs e)
        {
            // The delegate is copied to a local first so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            EventHandler<LoadEventArgs> handler = CancelSearch;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 开始查询事件(用于界面的进度显示初始化)
        /// </summary>
        public static event EventHandler<DisplayStateEventArgs> BeginSearch;
        protected internal void OnBeginSearch(DisplayStateEventArgs e)
        {
            EventHandler<DisplayStateEventArgs> handler = BeginSearch;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 结束查询事件（也可用于判断是否查询结束）
        /// </summary>
        public static event EventHandler<DisplayStateEventArgs> EndSearch;
        protected internal void OnEndSearch(DisplayStateEventArgs e)
        {
            EventHandler<DisplayStateEventArgs> handler = EndSearch;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 开始查询事件主要用于界面显示和查询的异步进度
        /// </summary>
        public static event EventHandler<LoadEventArgs> BeginQuery;
        protected internal void OnBeginQuery(LoadEventArgs e)
        {
            EventHandler<LoadEventArgs> handler = BeginQuery;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 结束查询事件主要用于界面显示和查询的异步进度
        /// </summary>
        public static event EventHandler<LoadEventArgs> EndQuery;
        protected internal void OnEndQuery(LoadEventArgs e)
        {
            EventHandler<LoadEventArgs> handler = EndQuery;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// 异常抛射事件
        /// </summary>
        public static event EventHandler<ExceptionEventArgs> ExceptionShow;
        protected internal void OnExceptionShow(ExceptionEventArgs e)
        {
            EventHandler<ExceptionEventArgs> handler = ExceptionShow;
            if (handler != null) 
                handler(this, e);
        }
        #endregion
    }
}
