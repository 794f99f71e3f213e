/*
 * A resource manager for a type that looks up resources under a given base name instead of one
 * derived from the type.
 */
using System;
using System.ComponentModel;

namespace SelvoNor.ViewCore {
    class CustomComponentResourceManager : System.ComponentModel.ComponentResourceManager {
        public CustomComponentResourceManager(Type type, string resourceName)
            : base(type) {
            this.BaseNameField = resourceName;
        }
    }
}
