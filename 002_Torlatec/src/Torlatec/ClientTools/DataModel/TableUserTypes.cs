/*
 * Builds a subclass of a table's entity type at run time with Reflection.Emit, so that the table's
 * user-defined fields appear as ordinary public properties. The public entry points collect the
 * field definitions for a client table class or a user table header. They pass these to
 * GeneraterUserType, which emits one property per visible field, plus optional primary-key, lookup
 * and identity properties, and returns the created type. Each field accessor is a thin wrapper
 * that calls a method of a fixed name on the base type, passing the field's position. If the base
 * type lacks a needed getter method, generation fails and the result is null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.ComponentModel.DataAnnotations;
using Torlatec.DataModel;
using Torlatec.Common;

namespace Torlatec.ClientTools.DataModel
{
    public static class TableUserTypes
    {
        /// <summary>
        /// Forwards to the full overload with a null company.
        /// </summary>
        static Type GeneraterUserType(Type BaseType, string TypeName, TableField[] FieldDefs, TableHeader tbl, string DisplayNameForName)
        {
            return GeneraterUserType(null, BaseType, TypeName, FieldDefs, tbl, DisplayNameForName);
        }

        /// <summary>
        /// Each call builds its own dynamic assembly named after TypeName, and the type is named
        /// TypeName plus "User". Any exception thrown while resolving methods, emitting IL or
        /// creating the type is swallowed, and null is returned, so callers must treat null as "no
        /// generated type".
        /// </summary>
        static Type GeneraterUserType(Company Comp, Type BaseType, string TypeName, TableField[] FieldDefs, TableHeader tbl, string DisplayNameForName)
        {
            try
            {
                // Looked up by name only; if BaseType has no such method, notifyMethod is null and
                // the setters are emitted without a change notification.
                var notifyMethod = BaseType.GetMethod("NotifyPropertyChanged");

                var assemblyName = new AssemblyName("UserAssembly_" + TypeName);
                // With Run access the assembly exists only in memory for this process and cannot
                // be saved.
                var assembly = AssemblyBuilder.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
                var module = assembly.DefineDynamicModule("MainModule");

                var builder = module.DefineType(TypeName + "User", TypeAttributes.Public | TypeAttributes.AutoClass | TypeAttributes.BeforeFieldInit, BaseType);

                MethodInfo GetValueMethod;
                MethodInfo SetValueMethod;
                Type PropertType;
                // Key properties come first: "Number" carries the Key attribute and the key
                // prompt, and "Name" carries the caller's display name. Both pass index 0 to their
                // base-type accessors, and neither is added to varName below.
                if (tbl != null && tbl._HasPrimaryKey)
                {
                    GetValueMethod = BaseType.GetMethod("GetPrimaryKey");
                    SetValueMethod = BaseType.GetMethod("SetPrimaryKey");
                    string prompt = tbl._PKprompt;
                    CreateProperty(builder, "Number", 0, prompt, GetValueMethod, SetValueMethod, typeof(string), true, notifyMethod);

                    GetValueMethod = BaseType.GetMethod("GetPrimaryName");
                    SetValueMethod = BaseType.GetMethod("SetPrimaryName");
                    CreateProperty(builder, "Name", 0, DisplayNameForName, GetValueMethod, SetValueMethod, typeof(string), false, notifyMethod);
                }

                // Parameter types used to pick the overloads that take an int field position; the
                // second slot of paramsSetValue is filled with the value type before each setter
                // lookup.
                var paramsGetValue = new Type[] { typeof(int) };
                var paramsSetValue = new Type[] { typeof(int), null };

                // PropertType remembers the last resolved value type, so the getter and setter are
                // looked up again only when a field's type differs from the previous field's.
                // Resetting all three here stops the key-property methods from carrying into the
                // loop.
                GetValueMethod = null;
                SetValueMethod = null;
                PropertType = null;

                var varName = new HashSet<string>();
                int len = FieldDefs == null ? 0 : FieldDefs.Length;
                for (int i = 0; i < len; i++)
                {
                    var f = FieldDefs[i];
                    // Hidden or deleted fields get no property, but i still advances, so each
                    // property passes its position in the full FieldDefs array; for example, with
                    // fields [A hidden, B], B's accessors pass index 1.
                    if (f._Hide || f._Delete)
                        continue;

                    int refTableId = 0;
                    Type refTable = null;
                    Type RefTableType = null;

                    var prompt = f._Prompt;
                    var fieldType = f._FieldType;
                    // Uses the interned instance of the name when one exists, otherwise the name
                    // itself.
                    var name = string.IsInterned(f._Name) ?? f._Name;
                    var referenceTable = f._RefTable;
                    // A field that references its own table is treated as having no reference.
                    if (referenceTable == TypeName)
                        referenceTable = null;
                    // Only string fields can reference a table. A built-in table type found
                    // through Global takes precedence; otherwise the first user table with that
                    // name is used, and if that table is hidden or has no primary key the search
                    // stops with no reference.
                    if (referenceTable != null && fieldType == CustomTypeCode.String)
                    {
                        refTable = Global.GetTableType(referenceTable);
                        if (refTable != null)
                            RefTableType = Global.BaseType2ClientRefType(refTable);
                        else if (Comp.UserTables != null)
                        {
                            foreach (var temp in Comp.UserTables)
                            {
                                if (temp._Name == referenceTable)
                                {
                                    if (temp._Hide || !temp._HasPrimaryKey)
                                        break;
                                    refTableId = temp.RowId;
                                    // _generatedType is still null if the referenced user table
                                    // has not been generated yet; the lookup property is then
                                    // typed TableDataWithKey instead.
                                    RefTableType = temp._generatedType;
                                    break;
                                }
                            }
                        }
                    }

                    // The name is recorded before the base-type and object-type checks, so a later
                    // field with the same name is skipped even when the first one produced no
                    // property.
                    if (!varName.Add(name))
                        continue;
                    // A base-type property with the same name wins, and the field gets no property
                    // or lookup.
                    if (BaseType.GetProperty(name) != null)
                        continue;

                    switch (fieldType)
                    {
                        // Skips both the property and the lookup for this field.
                        case CustomTypeCode.Empty: // object
                            continue;
                        case CustomTypeCode.Boolean:
                            if (PropertType != typeof(bool))
                            {
                                PropertType = typeof(bool);

                                GetValueMethod = BaseType.GetMethod("GetUserFieldBoolean", paramsGetValue);

                                paramsSetValue[1] = typeof(bool);
                                SetValueMethod = BaseType.GetMethod("SetUserFieldBoolean", paramsSetValue);
                            }
                            break;
                        // Both date kinds are exposed as nullable DateTime.
                        case CustomTypeCode.DateTime:
                        case CustomTypeCode.Date:
                            if (PropertType != typeof(DateTime?))
                            {
                                PropertType = typeof(DateTime?);

                                GetValueMethod = BaseType.GetMethod("GetUserFieldDateTimeNull", paramsGetValue);

                                paramsSetValue[1] = typeof(DateTime?);
                                SetValueMethod = BaseType.GetMethod("SetUserFieldDateTimeNull", paramsSetValue);
                            }
                            break;
                        // Enum fields are exposed as strings, like String fields.
                        case CustomTypeCode.Enum:
                        case CustomTypeCode.String:
                            if (PropertType != typeof(string))
                            {
                                PropertType = typeof(string);

                                GetValueMethod = BaseType.GetMethod("GetUserFieldString", paramsGetValue);

                                paramsSetValue[1] = typeof(string);
                                SetValueMethod = BaseType.GetMethod("SetUserFieldString", paramsSetValue);
                            }
                            break;
                        // AppEnum fields share the long accessors with Integer fields.
                        case CustomTypeCode.AppEnum:
                        case CustomTypeCode.Integer:
                            if (PropertType != typeof(long))
                            {
                                PropertType = typeof(long);

                                GetValueMethod = BaseType.GetMethod("GetUserFieldInt64", paramsGetValue);

                                paramsSetValue[1] = typeof(long);
                                SetValueMethod = BaseType.GetMethod("SetUserFieldInt64", paramsSetValue);
                            }
                            break;
                        // Money fields share the double accessors with Double fields.
                        case CustomTypeCode.Double:
                        case CustomTypeCode.Money:
                            if (PropertType != typeof(double))
                            {
                                PropertType = typeof(double);

                                GetValueMethod = BaseType.GetMethod("GetUserFieldDouble", paramsGetValue);

                                paramsSetValue[1] = typeof(double);
                                SetValueMethod = BaseType.GetMethod("SetUserFieldDouble", paramsSetValue);
                            }
                            break;
                        case CustomTypeCode.Single:
                            if (PropertType != typeof(Single))
                            {
                                PropertType = typeof(Single);

                                GetValueMethod = BaseType.GetMethod("GetUserFieldSingle", paramsGetValue);

                                paramsSetValue[1] = typeof(Single);
                                SetValueMethod = BaseType.GetMethod("SetUserFieldSingle", paramsSetValue);
                            }
                            break;
                        // Any other type code is exposed as object through the index-based
                        // accessors.
                        default:
                            if (PropertType != typeof(object))
                            {
                                PropertType = typeof(object);

                                GetValueMethod = BaseType.GetMethod("GetUserFieldIdx", paramsGetValue);

                                paramsSetValue[1] = typeof(object);
                                SetValueMethod = BaseType.GetMethod("SetUserFieldIdx", paramsSetValue);
                            }
                            break;
                    }
                    // At this point refTable is non-null only for a built-in table, so only those
                    // properties get the ForeignKey attribute; for user tables refTable is
                    // assigned only after this call.
                    CreateProperty(builder, name, i, prompt, GetValueMethod, SetValueMethod, PropertType, false, notifyMethod, refTable);

                    // Adds a read-only "<name>MasterRef" companion property: built-in references
                    // use FieldMasterRef, and user-table references use FieldUserMasterRef. The
                    // property is typed as the resolved client or generated type, or as the table
                    // type when that is null.
                    MethodInfo LookupMethod;
                    if (refTable != null)
                        LookupMethod = BaseType.GetMethod("FieldMasterRef");
                    else if (refTableId != 0)
                    {
                        refTable = typeof(TableDataWithKey);
                        LookupMethod = BaseType.GetMethod("FieldUserMasterRef");
                    }
                    else
                        LookupMethod = null;
                    if (LookupMethod != null)
                        CreateLookup(builder, name + "MasterRef", i, refTable, refTableId, LookupMethod, RefTableType ?? refTable);
                }

                // Identity properties are emitted only for user tables, when tbl is given. Their
                // getters return constants written into the IL at generation time, so later
                // changes to tbl or the company are not seen by a type that has already been
                // created.
                if (tbl != null)
                {
                    // Family combined with FamANDAssem sets the access bits to the Public value,
                    // so the getter is public. Because it is Virtual without NewSlot, it overrides
                    // a base virtual getter that has the same name and signature.
                    var midfield = builder.DefineMethod("get_UserTableId",
                       MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName |
                       MethodAttributes.Virtual | MethodAttributes.FamANDAssem,
                       typeof(Int32),
                       Type.EmptyTypes);

                    ILGenerator il = midfield.GetILGenerator();

                    il.Emit(OpCodes.Ldc_I4, tbl.RowId);
                    il.Emit(OpCodes.Ret);

                    var UserTableIdproperty = builder.DefineProperty("UserTableId", PropertyAttributes.HasDefault, typeof(Int32), null);
                    UserTableIdproperty.SetGetMethod(midfield);

               
                    midfield = builder.DefineMethod("get_CompanyId",
                        MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName |
                       MethodAttributes.Virtual | MethodAttributes.FamANDAssem,
                       typeof(Int32),
                       Type.EmptyTypes);
                
                    il = midfield.GetILGenerator();
                
                    // Comp is read here, so this path needs a non-null company.
                    il.Emit(OpCodes.Ldc_I4, Comp.CompanyId);
                    il.Emit(OpCodes.Ret);
                
                    var CompanyIdroperty = builder.DefineProperty("CompanyId", PropertyAttributes.HasDefault, typeof(Int32), null);
                    CompanyIdroperty.SetGetMethod(midfield);

                    // A master type, when there is one, becomes a MasterType property. Only when
                    // there is none and _MasterTableId is nonzero is a MasterTableId constant
                    // emitted instead.
                    var MasterTypeToken = tbl.GetMasterType();
                    if (MasterTypeToken != null)
                    {
                        midfield = builder.DefineMethod("get_MasterType",
                                      MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName |
                                      MethodAttributes.Virtual | MethodAttributes.FamANDAssem,
                                      typeof(Type),
                                      Type.EmptyTypes);

                        il = midfield.GetILGenerator();

                        // Ldtoken pushes a RuntimeTypeHandle, which GetTypeFromHandle turns into
                        // the Type that is returned.
                        il.Emit(OpCodes.Ldtoken, MasterTypeToken);
                        il.Emit(OpCodes.Call, typeof(Type).GetMethod("GetTypeFromHandle", new Type[] { typeof(RuntimeTypeHandle) }));
                        il.Emit(OpCodes.Ret);

                        var MasterTypeproperty = builder.DefineProperty("MasterType", PropertyAttributes.HasDefault, typeof(Type), null);
                        MasterTypeproperty.SetGetMethod(midfield);
                    }
                    else if (tbl._MasterTableId != 0)
                    {
                        midfield = builder.DefineMethod("get_MasterTableId",
                          MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName |
                         MethodAttributes.Virtual | MethodAttributes.FamANDAssem,
                         typeof(Int32),
                         Type.EmptyTypes);

                        il = midfield.GetILGenerator();

                        il.Emit(OpCodes.Ldc_I4,tbl._MasterTableId);
                        il.Emit(OpCodes.Ret);

                        var MasterTableIdroperty = builder.DefineProperty("MasterTableId", PropertyAttributes.HasDefault, typeof(Int32), null);
                        MasterTableIdroperty.SetGetMethod(midfield);
                    }
                }

                // CreateType completes the builder; no further members can be added to it after
                // this.
                return builder.CreateType();
            }
            catch { return null; }
        }

        /// <summary>
        /// Emits a property whose getter amounts to "return this.Get(index)". When SetValueMethod
        /// is given, it also emits a setter that amounts to "this.Set(index, value)" followed by
        /// NotifyPropertyChanged(propertyName). Both use Call, so the base methods are called
        /// non-virtually. The property is then given a Display attribute, optionally Key, and
        /// ForeignKey pointing at RefType when one is given.
        /// </summary>
        static void CreateProperty(TypeBuilder builder, string propertyName, int index, string Prompt, MethodInfo GetValueMethod, MethodInfo SetValueMethod, Type propertyType, bool AddKey, MethodInfo NotifyPropertyChangedMethod = null, Type RefType = null)
        {
            var getterBuilder = builder.DefineMethod("get_" + propertyName,
                MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.FamANDAssem,
                propertyType,
                Type.EmptyTypes);

            ILGenerator il = getterBuilder.GetILGenerator();

            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldc_I4, index);
            // If GetValueMethod is null, Emit throws, and the caller's catch aborts the whole
            // generation.
            il.Emit(OpCodes.Call, GetValueMethod);
            il.Emit(OpCodes.Ret);

            MethodBuilder setterBuilder = null;

            if (SetValueMethod != null)
            {
                setterBuilder = builder.DefineMethod("set_" + propertyName,
                    MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.FamANDAssem,
                    null,
                    new Type[] { propertyType });

                il = setterBuilder.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldc_I4, index);
                // The index-then-value argument order matches the (int, value) overloads the
                // caller resolved.
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Call, SetValueMethod);
                if (NotifyPropertyChangedMethod != null)
                {
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldstr, propertyName);
                    il.Emit(OpCodes.Call, NotifyPropertyChangedMethod);
                }
                il.Emit(OpCodes.Ret);
            }

            PropertyBuilder property = builder.DefineProperty(
                                propertyName,
                                 PropertyAttributes.HasDefault,
                                 propertyType, Type.EmptyTypes);
            property.SetGetMethod(getterBuilder);
            if (setterBuilder != null)
                property.SetSetMethod(setterBuilder);

            // A prompt that starts with '@' is a localization key; for example, "@Amount" is
            // looked up as "Amount". A missing or empty prompt falls back to the property name.
            if (string.IsNullOrEmpty(Prompt) || Prompt == propertyName)
                Prompt = propertyName;
            else if (Prompt[0] == '@')
                Prompt = Torlatec.ClientTools.Localization.lookup(Prompt.Substring(1));

            // Display is built through its parameterless constructor with Name set as a named
            // property, so the resolved prompt becomes the property's display name.
            var conParams = new object[0];
            var conTypes = new Type[0];
            ConstructorInfo attributeConstructor = typeof(System.ComponentModel.DataAnnotations.DisplayAttribute).GetConstructor(conTypes);
            var namedProperty = typeof(System.ComponentModel.DataAnnotations.DisplayAttribute).GetProperty("Name");
            CustomAttributeBuilder attributeBuilder = new CustomAttributeBuilder(attributeConstructor, conParams, new PropertyInfo[] { namedProperty}, new object[] { Prompt});
            property.SetCustomAttribute(attributeBuilder);

            if (AddKey)
            {
                attributeConstructor = typeof(KeyAttribute).GetConstructor(conTypes);
                attributeBuilder = new CustomAttributeBuilder(attributeConstructor, conParams);
                property.SetCustomAttribute(attributeBuilder);
            }

            if (RefType != null)
            {
                attributeConstructor = typeof(ForeignKeyAttribute).GetConstructor(conTypes);
                var keyRef = typeof(ForeignKeyAttribute).GetProperty("ForeignKeyTable");
                attributeBuilder = new CustomAttributeBuilder(attributeConstructor, conParams, new PropertyInfo[] { keyRef }, new Object[] { RefType });
                property.SetCustomAttribute(attributeBuilder);
            }
        }

        /// <summary>
        /// Emits a getter-only lookup property. The getter pushes this and the field position, then
        /// either the user table id as an int or, when RefTableId is 0, a RuntimeTypeHandle for
        /// RefType from Ldtoken, and calls GetValueMethod. The two lookup methods the caller picks
        /// therefore receive different third-argument kinds. The property carries the Reporting
        /// attribute.
        /// </summary>
        static void CreateLookup(TypeBuilder builder, string propertyName, int index, Type RefType, int RefTableId, MethodInfo GetValueMethod, Type propertyType)
        {
            var getterBuilder = builder.DefineMethod("get_" + propertyName,
               MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.FamANDAssem,
               propertyType,
               Type.EmptyTypes);

            ILGenerator il = getterBuilder.GetILGenerator();

            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldc_I4, index);
            if (RefTableId != 0)
                il.Emit(OpCodes.Ldc_I4, RefTableId);
            else
                il.Emit(OpCodes.Ldtoken, RefType);
            il.Emit(OpCodes.Call, GetValueMethod);
            il.Emit(OpCodes.Ret);

            PropertyBuilder property = builder.DefineProperty(
                                propertyName,
                                 PropertyAttributes.HasDefault,
                                 propertyType, Type.EmptyTypes);
            property.SetGetMethod(getterBuilder);

            var conParams = new object[0];
            var conTypes = new Type[0];
            ConstructorInfo attributeConstructor = typeof(ReportingAttribute).GetConstructor(conTypes);
            CustomAttributeBuilder attributeBuilder = new CustomAttributeBuilder(attributeConstructor, conParams);
            property.SetCustomAttribute(attributeBuilder);
        }

        /// <summary>
        /// Creates an instance of ClientTable with its parameterless constructor to learn its
        /// user-field table id. If that instance implements ITableFieldData and the company has
        /// user fields for it, the instance is returned through BaseType and the generated
        /// subclass, named after ClientTable's full name, is returned; otherwise both are null. No
        /// table header is passed, so no key or identity properties are emitted.
        /// </summary>
        public static Type GetTableWithUserFields(Company Comp, Type ClientTable, out TorlatecBaseEntity BaseType, string DisplayNameForName)
        {
            if (System.Activator.CreateInstance(ClientTable) is ITableFieldData classIdTable)
            {
                var userFields = Comp.GetUserField(classIdTable.UserFieldTableId());
                if (userFields != null && userFields.Length != 0)
                {
                    BaseType = (TorlatecBaseEntity)classIdTable;
                    return GeneraterUserType(Comp, ClientTable, ClientTable.ToString(), userFields, null, DisplayNameForName);
                }
            }
            BaseType = null;
            return null;
        }

        /// <summary>
        /// Same as above, but uses the supplied instance to find the user-field table id instead of
        /// creating one.
        /// </summary>
        public static Type GetTableWithUserFields(Company Comp, Type ClientTable, ITableFieldData FromClass, string DisplayNameForName)
        {

            var userFields = Comp.GetUserField(FromClass.UserFieldTableId());
            if (userFields != null && userFields.Length != 0)
            {
                return GeneraterUserType(Comp, ClientTable, ClientTable.ToString(), userFields, null, DisplayNameForName);
            }
            return null;
        }

        /// <summary>
        /// A user table gets a generated type when it has user fields or a primary key; a keyless
        /// table with no fields yields null. Its field set is keyed by a class id derived from
        /// tbl.RowId.
        /// </summary>
        public static Type GetUserTable(Company Comp, Torlatec.DataModel.TableHeader tbl, string DisplayNameForName)
        {
            var userFields = Comp.GetUserField(Torlatec.DataModel.BaseUserTable.GetClassIdSpecial(tbl.RowId));
            if ((userFields != null && userFields.Length != 0) || tbl._HasPrimaryKey)
            {
                var UserTableName = tbl._Name;
                // Clears and then recomputes tbl._MasterTableId in place from the master table
                // name, taking the first user table with that name; GeneraterUserType later writes
                // this value into MasterTableId.
                tbl._MasterTableId = 0;
                var MasterTableName = tbl._MasterTable;
                if (MasterTableName != null && Comp.UserTables != null)
                {
                    foreach (var I in Comp.UserTables)
                    {
                        if (I._Name == MasterTableName)
                        {
                            tbl._MasterTableId = I.RowId;
                            break;
                        }
                    }
                }

                // tbl.BaseTable is the class the generated type derives from, and it must supply
                // the accessor methods.
                return GeneraterUserType(Comp, tbl.BaseTable, UserTableName, userFields, tbl, DisplayNameForName);
            }
            return null;
        }
    }
}
