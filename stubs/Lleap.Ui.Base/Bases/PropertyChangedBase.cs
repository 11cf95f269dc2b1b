// Stand-in for the maker's Lleap.Ui.Base library: the INotifyPropertyChanged base of its view models.
// Nothing here is public and settable: classes derived from it are XML-serialised.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Lleap.Ui.Base.Bases
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Name of the property that the lambda selects, e.g. () => Name gives "Name".
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var propertyInfo = (property.Body as MemberExpression)?.Member as PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException("The lambda expression 'property' should point to a valid Property");
            }

            return propertyInfo.Name;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            NotifyPropertyChanged(GetPropertyName(property));
        }
    }
}
