<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/search">
    <div class="results">
      <xsl:for-each select="item">
        <div class="result"><a href="{link}"><xsl:value-of select="TopicName" disable-output-escaping="yes"/></a>
          (<xsl:value-of select="Creator"/>, <xsl:value-of select="TopicDate"/>)
          <div class="content"><xsl:value-of select="Content" disable-output-escaping="yes"/></div>
          <small><xsl:value-of select="UserName"/>, <xsl:value-of select="PostedDate"/></small></div>
      </xsl:for-each>
    </div>
  </xsl:template>
</xsl:stylesheet>
