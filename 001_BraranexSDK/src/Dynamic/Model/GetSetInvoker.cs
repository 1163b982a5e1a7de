/*
 * Pairs a target object with one of its public properties and keeps that property's public get and
 * set methods, so callers can invoke them through MethodInfo without repeating the lookup. The
 * non-generic class takes the property by name. The generic class takes a lambda such as () =>
 * p.Age and uses only the property name from it. Both look that name up on the target's runtime
 * type and implement IGetSetInvoker, whose ReferenceClass is typed object. Dispose drops the
 * target and the accessors.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Braranex.SDK.Dynamic.Model
{
    public class GetSetInvoker : IGetSetInvoker, IDisposable
    {

        private object _classToReference;
        private string _propertyName;
        private MethodInfo _getMethod;
        private MethodInfo _setMethod;
    
        /// <summary>
        ///  Costruttore getter e setter dinamico
        /// </summary>
        /// <param name="classToReference">Classe di riferimento</param>
        /// <param name="propertyName">Nome della propretà della classe di rifermienro</param>
        public GetSetInvoker(object classToReference, string propertyName)
        {



            this._classToReference = classToReference;
            this._propertyName = propertyName;


            if (classToReference == null)
                throw new ArgumentNullException(string.Format("L'oggetto di riferimento non può essere nullo, parametro {0}", classToReference));


            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("Il nome della proprietà non può essere vuota");

            // GetProperty(string) matches only public properties, case-sensitively, and returns
            // null when none matches.
            PropertyInfo pi = classToReference.GetType().GetProperty(propertyName);

            if (pi == null)
                throw new ArgumentNullException("La proprietà non può non esistere nella classe di riferimento");

            // GetGetMethod and GetSetMethod return only public accessors. A missing or non-public
            // accessor leaves the field null, so a read-only property has a null SetMethod.
            this._getMethod = pi.GetGetMethod();
            this._setMethod = pi.GetSetMethod();

        }


        public object ReferenceClass
        {
            get { return _classToReference; }
        }


        public string PropertyName
        {
            get { return this._propertyName; }
        }



        public MethodInfo GetMethod
        {
            get { return _getMethod; }
        }


        public MethodInfo SetMethod
        {
            get
            {
                return _setMethod;
            }
        }


        /// <summary>
        /// After Dispose, ReferenceClass, GetMethod and SetMethod return null, while PropertyName
        /// keeps its value.
        /// </summary>
        public void Dispose()
        {
            this._classToReference = null;
            this._getMethod = null;
            this._setMethod = null;
            System.GC.SuppressFinalize(this);
        }
    }



    /// <summary>
    ///  Getter e setter dinamico di una proprietà di una classe di riferimento
    /// </summary>
    public class GetSetInvoker<T> : IGetSetInvoker, IDisposable where T : class
    {

        private T _classToReference;
        private string _propertyName;
        private MethodInfo _getMethod;
        private MethodInfo _setMethod;

        public T ReferenceClass
        {
            get { return _classToReference; }
        }
    
        /// <summary>
        ///  Costruttore getter e setter dinamico
        /// </summary>
        /// <param name="classToReference">Classe di riferimento</param>
        /// <param name="propertyExpression">Espressione di riferimento rella proprietà della classe di riferimento</param>
        public GetSetInvoker(T classToReference, Expression<Func<object>> propertyExpression)
        {

            if (propertyExpression == null) { throw new ArgumentNullException("propertyExpression"); }
            
            // A value-type property comes boxed, wrapped in a conversion to object.
            MemberExpression memberExpression = propertyExpression.Body as MemberExpression ?? (propertyExpression.Body as UnaryExpression)?.Operand as MemberExpression;
            
            if (memberExpression == null) { throw new ArgumentException("Invalid argument", "propertyExpression"); }

            // An expression that reaches a field yields a FieldInfo rather than a PropertyInfo,
            // and it is rejected here.
            PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
            { throw new ArgumentException("Argument is not a property", "propertyExpression"); }

            this._classToReference = classToReference;
            this._propertyName = propertyInfo.Name;

            if (classToReference == null)
                throw new ArgumentNullException(string.Format("L'oggetto di riferimento non può essere nullo, parametro {0}", classToReference));

            // Only the name from the expression is used, and the lookup runs on classToReference's
            // runtime type. With target p and () => other.Age, the accessors found belong to p's
            // Age property.
            PropertyInfo pi = classToReference.GetType().GetProperty(propertyInfo.Name);

            if (pi == null)
                throw new ArgumentNullException("La proprietà non può non esistere nella classe di riferimento");

            this._getMethod = pi.GetGetMethod();
            this._setMethod = pi.GetSetMethod();

        }

        /// <summary>
        /// Implemented explicitly, so IGetSetInvoker users get the target as object while the
        /// public ReferenceClass stays typed as T.
        /// </summary>
        object IGetSetInvoker.ReferenceClass
        {
            get { return _classToReference; }
        }

        public string PropertyName
        {
            get { return this._propertyName; }
        }



        public MethodInfo GetMethod
        {
            get { return _getMethod; }
        }


        public MethodInfo SetMethod
        {
            get
            {
                return _setMethod;
            }
        }

        /// <summary>
        /// Rilascia la memoria delle referenze interne
        /// </summary>
        public void Dispose()
        {
            this._classToReference = null;
            this._getMethod = null;
            this._setMethod = null;
            System.GC.SuppressFinalize(this);
        }
    }
}
