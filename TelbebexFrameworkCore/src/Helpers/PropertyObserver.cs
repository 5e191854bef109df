using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Telbebex.Framework.Core.Helpers
{
    /// <summary>
    /// Runs handlers when given properties of an object change. The object holds the observer only
    /// weakly, so the observer lives as long as its owner keeps it.
    /// </summary>
    /// <typeparam name="TPropertySource">The type of the observed object.</typeparam>
    public class PropertyObserver<TPropertySource> where TPropertySource : INotifyPropertyChanged
    {
        private readonly Dictionary<string, Action<TPropertySource>> propertyNameToHandlerMap = new Dictionary<string, Action<TPropertySource>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyObserver{TPropertySource}"/> class.
        /// </summary>
        /// <param name="propertySource">The object to observe.</param>
        public PropertyObserver(TPropertySource propertySource)
        {
            if (propertySource == null)
            {
                throw new ArgumentNullException("propertySource");
            }

            // The source holds only this forwarder, which reaches the observer through a weak
            // reference and unsubscribes itself once the observer is gone.
            WeakReference observerRef = new WeakReference(this);
            PropertyChangedEventHandler forwarder = null;
            forwarder = (sender, e) =>
            {
                PropertyObserver<TPropertySource> observer = (PropertyObserver<TPropertySource>)observerRef.Target;
                if (observer == null)
                {
                    ((INotifyPropertyChanged)sender).PropertyChanged -= forwarder;
                    return;
                }

                observer.OnPropertyChanged((TPropertySource)sender, e);
            };
            propertySource.PropertyChanged += forwarder;
        }

        /// <summary>
        /// Registers a handler run when the given property changes.
        /// </summary>
        /// <param name="expression">The property, for example <c>m =&gt; m.IsChanged</c>.</param>
        /// <param name="handler">The handler; it gets the observed object.</param>
        /// <returns>This observer, so calls can be chained.</returns>
        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            this.propertyNameToHandlerMap[GetPropertyName(expression)] = handler;
            return this;
        }

        private static string GetPropertyName(Expression<Func<TPropertySource, object>> expression)
        {
            Expression body = expression.Body;

            // A value-type property is boxed, which wraps the member access in a conversion.
            UnaryExpression unary = body as UnaryExpression;
            if (unary != null)
            {
                body = unary.Operand;
            }

            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property.", "expression");
            }

            return member.Member.Name;
        }

        private void OnPropertyChanged(TPropertySource propertySource, PropertyChangedEventArgs e)
        {
            // An empty or null name means that all properties changed.
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                foreach (Action<TPropertySource> handler in new List<Action<TPropertySource>>(this.propertyNameToHandlerMap.Values))
                {
                    handler(propertySource);
                }
            }
            else
            {
                Action<TPropertySource> handler;
                if (this.propertyNameToHandlerMap.TryGetValue(e.PropertyName, out handler))
                {
                    handler(propertySource);
                }
            }
        }
    }
}
