/*
 * Attribute that pairs whatever it decorates with a login class Type, exposed read-only through
 * LoginClass.
 */
using System;

public class LoginProcessAttribute : Attribute {
    private Type mLoginClass;

    public LoginProcessAttribute(Type aLoginClass) {
        mLoginClass = aLoginClass;
    }

    public Type LoginClass {
        get { return mLoginClass; }
    }
}
