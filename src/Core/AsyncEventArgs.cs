using System;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.Core
{
    /// <summary>
    /// 异常事件参数
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {

        #region 属性实现
        /// <summary>
        /// Condition and Item are not set by the constructor; whoever raises the event assigns them
        /// afterwards, so they stay null until set.
        /// </summary>
        private IConditions m_Condition;
        /// <summary>
        /// 查询条件
        /// </summary>
        public IConditions Condition
        {
            get { return m_Condition; }
            set { m_Condition = value; }
        }

        private BaseItem m_Item;
        /// <summary>
        /// 查询单项参数
        /// </summary>
        public BaseItem Item
        {
            get { return m_Item; }
            set { m_Item = value; }
        }
        #endregion

        #region 字段
        /// <summary>
        /// Set only by the constructor and exposed without a setter, so the message is fixed once
        /// the args object exists.
        /// </summary>
        private string exceptionString;
        
        /// <summary>
        /// 异常字符串
        /// </summary>
        public string ExceptionString
        {
            get { return exceptionString; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数（抛出异常的字符串）
        /// </summary>
        /// <param name="str">异常的字符串</param>
        public ExceptionEventArgs(string str)
        {
            this.exceptionString = str;
        }
        #endregion 

    }

    /// <summary>
    /// 异步查询事件参数
    /// </summary>
    public class LoadEventArgs : EventArgs
    {
        #region 属性实现
        private IConditions m_Condition;
        /// <summary>
        /// 查询条件
        /// </summary>
        public IConditions Condition
        {
            get { return m_Condition; }
            set { m_Condition = value; }
        }

        /// <summary>
        /// Stays 0 when the parameterless constructor is used and nothing assigns Percent.
        /// </summary>
        private int m_Percent;
        /// <summary>
        /// 百分比
        /// </summary>
        public int Percent
        {
            get { return m_Percent; }
            set { m_Percent = value; }
        }

        private BaseItem m_Item;
        /// <summary>
        /// 查询单项参数
        /// </summary>
        public BaseItem Item
        {
            get { return m_Item; }
            set { m_Item = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public LoadEventArgs()
        { }

        /// <summary>
        /// 构造函数 带查询百分比参数
        /// </summary>
        public LoadEventArgs(int percent)
        {
            this.m_Percent = percent;
        }
        #endregion 
    }

    /// <summary>
    /// 界面显示状态信息参数
    /// </summary>
    public class DisplayStateEventArgs : LoadEventArgs
    {
        #region 属性实现
        /// <summary>
        /// Declared with new, so it hides the inherited Condition and keeps a separate field. Which
        /// value you get depends on the reference type: a value set through a DisplayStateEventArgs
        /// variable reads back as null through a LoadEventArgs variable, and the reverse.
        /// </summary>
        private IConditions m_Condition;
        /// <summary>
        /// 查询条件
        /// </summary>
        public new IConditions Condition
        {
            get { return m_Condition; }
            set { m_Condition = value; }
        }
        /// <summary>
        /// Has no setter and is assigned only in the constructor, so the view stays the one given
        /// at construction.
        /// </summary>
        private IViewContent iView;
        /// <summary>
        /// 视图接口
        /// </summary>
        public IViewContent IView
        {
            get { return iView; }
        }
        #endregion 

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iViewContent">视图对象</param>
        /// <param name="percent">百分比(-1表示结束)</param>
        public DisplayStateEventArgs(IViewContent iViewContent,int percent)
        {
            // The implicit base call is the parameterless LoadEventArgs constructor, so Percent is
            // assigned here through the inherited setter; a value of -1 marks the end, as the
            // parameter note says.
            this.Percent = percent;
            this.iView = iViewContent;
        }
        #endregion 
    }
}
