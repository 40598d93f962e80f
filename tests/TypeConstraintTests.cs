/*
 * Checks the TypeReferences constraints on game and framework types. ClassExtendsAttribute accepts
 * only strict subclasses, and ClassImplementsAttribute accepts implementing classes. Abstract
 * candidates pass only when AllowAbstract is set, and the constraint type itself never passes.
 */
using System;
using System.IO;
using TypeReferences;
using UnityEngine;
using Xunit;

/// <summary>Which classes a type field's picker may offer, on the game's own types.</summary>
public class TypeConstraintTests : GameTest
{
    [Fact]
    public void ExtendsTakesStrictSubclassesAndImplementsTakesImplementersAbstractOnlyWhenAllowed()
    {
        var skill = new ClassExtendsAttribute(typeof(SpecialSkill));
        Assert.True(skill.IsConstraintSatisfied(typeof(Ability)));
        Assert.True(skill.IsConstraintSatisfied(typeof(Curse)));
        // The base type itself is rejected.
        Assert.False(skill.IsConstraintSatisfied(typeof(SpecialSkill)));
        Assert.False(skill.IsConstraintSatisfied(typeof(Crystal)));

        // ClassTypeConstraintAttribute is abstract and extends PropertyAttribute.
        var attribute = new ClassExtendsAttribute(typeof(PropertyAttribute));
        Assert.True(attribute.IsConstraintSatisfied(typeof(ClassImplementsAttribute)));
        Assert.False(attribute.IsConstraintSatisfied(typeof(ClassTypeConstraintAttribute)));
        attribute.AllowAbstract = true;
        Assert.True(attribute.IsConstraintSatisfied(typeof(ClassTypeConstraintAttribute)));
        // AllowAbstract does not let the base type itself through.
        Assert.False(attribute.IsConstraintSatisfied(typeof(PropertyAttribute)));

        var interactable = new ClassImplementsAttribute(typeof(IInteractable));
        Assert.True(interactable.IsConstraintSatisfied(typeof(MapPoint)));
        Assert.True(interactable.IsConstraintSatisfied(typeof(StageLink)));
        Assert.False(interactable.IsConstraintSatisfied(typeof(MapManager)));
        interactable.AllowAbstract = true;
        // AllowAbstract does not let the interface itself through.
        Assert.False(interactable.IsConstraintSatisfied(typeof(IInteractable)));

        // Stream is abstract and implements IDisposable.
        var disposable = new ClassImplementsAttribute(typeof(IDisposable));
        Assert.False(disposable.IsConstraintSatisfied(typeof(Stream)));
        disposable.AllowAbstract = true;
        Assert.True(disposable.IsConstraintSatisfied(typeof(Stream)));
    }
}
