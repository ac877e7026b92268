/*
 * Gives derived view models a dictionary-backed property store keyed by the name taken from a
 * lambda such as () => Name. SetValue reads the current value through GetValue, stores only a
 * value that differs, and then raises PropertyChanged with that name. Assigning an equal value
 * again therefore raises nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace T.BizControl.Fax
{
    /// <summary>
    /// 视图模型基类：按属性名保存属性值，值改变时通知界面
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region 字段
        /// <summary>
        /// 属性值，键为属性名
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        #endregion

        #region 事件
        /// <summary>
        /// 属性值已改变
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region 方法
        /// <summary>
        /// 取属性最后保存的值，未保存过时为默认值
        /// </summary>
        /// <param name="property">属性表达式，如 () => Name</param>
        /// <returns>属性值</returns>
        protected T GetValue<T>(Expression<Func<T>> property)
        {
            object value;
            // A name never stored yields default(T), so setting 0 on an unset int property counts
            // as no change and raises no event.
            return _values.TryGetValue(GetPropertyName(property), out value) ? (T)value : default(T);
        }

        /// <summary>
        /// 保存属性值，值改变时通知属性已改变
        /// </summary>
        /// <param name="property">属性表达式，如 () => Name</param>
        /// <param name="value">新值</param>
        protected void SetValue<T>(Expression<Func<T>> property, T value)
        {
            // Compares with EqualityComparer<T>.Default, so types overriding Equals compare by
            // value and other reference types by identity.
            if (EqualityComparer<T>.Default.Equals(GetValue(property), value))
            {
                return;
            }
            string name = GetPropertyName(property);
            _values[name] = value;
            // Raised only after the store, so handlers reading the property already see the new
            // value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// 取属性表达式中的属性名
        /// </summary>
        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            // The lambda body must be a member access; a body such as () => GetName() fails the
            // cast with InvalidCastException.
            return ((MemberExpression)property.Body).Member.Name;
        }
        #endregion
    }
}
